namespace Sage.LS1.NotesAndAttachments
{
	/// <summary>
	/// Strongly-typed resource class for looking up localized strings and images.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[System.Diagnostics.DebuggerNonUserCode]
	internal class Resources
	{
		private static System.Resources.ResourceManager resourceMan;

		private static System.Globalization.CultureInfo resourceCulture;

		internal Resources()
		{
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					System.Resources.ResourceManager temp = new System.Resources.ResourceManager("Sage.LS1.NotesAndAttachments.Resources", typeof(Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Globalization.CultureInfo Culture
		{
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		private static System.Drawing.Bitmap GetBitmap(string name)
		{
			return (System.Drawing.Bitmap)ResourceManager.GetObject(name, resourceCulture);
		}

		private static string GetText(string name)
		{
			return ResourceManager.GetString(name, resourceCulture);
		}

		internal static System.Drawing.Bitmap AttachmentAdd { get { return GetBitmap("AttachmentAdd"); } }
		internal static System.Drawing.Bitmap AttachmentDelete { get { return GetBitmap("AttachmentDelete"); } }
		internal static System.Drawing.Bitmap AttachmentNone { get { return GetBitmap("AttachmentNone"); } }
		internal static System.Drawing.Bitmap AttachmentNone_small { get { return GetBitmap("AttachmentNone_small"); } }
		internal static System.Drawing.Bitmap AttachmentOpen { get { return GetBitmap("AttachmentOpen"); } }
		internal static string AttachmentsDlgDefaultTitle { get { return GetText("AttachmentsDlgDefaultTitle"); } }
		internal static System.Drawing.Bitmap AttachmentSome { get { return GetBitmap("AttachmentSome"); } }
		internal static System.Drawing.Bitmap AttachmentSome_small { get { return GetBitmap("AttachmentSome_small"); } }
		internal static string BtnAdd { get { return GetText("BtnAdd"); } }
		internal static string BtnCancelTitle { get { return GetText("BtnCancelTitle"); } }
		internal static string BtnDelete { get { return GetText("BtnDelete"); } }
		internal static string BtnHelpTitle { get { return GetText("BtnHelpTitle"); } }
		internal static string BtnOkTitle { get { return GetText("BtnOkTitle"); } }
		internal static string BtnOpen { get { return GetText("BtnOpen"); } }
		internal static string ColHeaderDate { get { return GetText("ColHeaderDate"); } }
		internal static string ColHeaderDescription { get { return GetText("ColHeaderDescription"); } }
		internal static string ColHeaderLocation { get { return GetText("ColHeaderLocation"); } }
		internal static string ColHeaderOwner { get { return GetText("ColHeaderOwner"); } }
		internal static string ErrMsgDataSourceNull { get { return GetText("ErrMsgDataSourceNull"); } }
		internal static System.Drawing.Bitmap Help { get { return GetBitmap("Help"); } }
		internal static string LabelCopy { get { return GetText("LabelCopy"); } }
		internal static string LabelCut { get { return GetText("LabelCut"); } }
		internal static string LabelDelete { get { return GetText("LabelDelete"); } }
		internal static string LabelPaste { get { return GetText("LabelPaste"); } }
		internal static string LabelSelectAll { get { return GetText("LabelSelectAll"); } }
		internal static string LabelUndo { get { return GetText("LabelUndo"); } }
		internal static string LabelWhatsThis { get { return GetText("LabelWhatsThis"); } }
		internal static string MsgAttachments { get { return GetText("MsgAttachments"); } }
		internal static string MsgAttachmentsConcurrencyViolation { get { return GetText("MsgAttachmentsConcurrencyViolation"); } }
		internal static string MsgBrokenLink { get { return GetText("MsgBrokenLink"); } }
		internal static string MsgConfirmAttachmentDelete { get { return GetText("MsgConfirmAttachmentDelete"); } }
		internal static string MsgConfirmMultipleAttachmentsDelete { get { return GetText("MsgConfirmMultipleAttachmentsDelete"); } }
		internal static string MsgCouldNotAddPathTooLong { get { return GetText("MsgCouldNotAddPathTooLong"); } }
		internal static string MsgEmptyText { get { return GetText("MsgEmptyText"); } }
		internal static string MsgFileAlreadyAttached { get { return GetText("MsgFileAlreadyAttached"); } }
		internal static string MsgFilesAlreadyAttached { get { return GetText("MsgFilesAlreadyAttached"); } }
		internal static string MsgLogConcurrencyViolation { get { return GetText("MsgLogConcurrencyViolation"); } }
		internal static string MsgNotes { get { return GetText("MsgNotes"); } }
		internal static string MsgNotesConcurrencyViolation { get { return GetText("MsgNotesConcurrencyViolation"); } }
		internal static string MsgSaveChanges { get { return GetText("MsgSaveChanges"); } }
		internal static string MsgTaskSessionRequired { get { return GetText("MsgTaskSessionRequired"); } }
		internal static string MsgWarnOnNonSharedFile { get { return GetText("MsgWarnOnNonSharedFile"); } }
		internal static string MsgWarnOnNonSharedFiles { get { return GetText("MsgWarnOnNonSharedFiles"); } }
		internal static System.Drawing.Bitmap NoteNone { get { return GetBitmap("NoteNone"); } }
		internal static System.Drawing.Bitmap NoteNone_small { get { return GetBitmap("NoteNone_small"); } }
		internal static string NotesDlgDefaultTitle { get { return GetText("NotesDlgDefaultTitle"); } }
		internal static System.Drawing.Bitmap NoteSome { get { return GetBitmap("NoteSome"); } }
		internal static System.Drawing.Bitmap NoteSome_small { get { return GetBitmap("NoteSome_small"); } }
	}
}
