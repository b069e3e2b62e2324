using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Data;

using Sage.AOF;
using Sage.Messaging;
using Sage.Diagnostics;
using Sage.Business.AOF.Services;

namespace Sage.LS1.NotesAndAttachments
{
  /// <summary>
  /// This agent provides the capability to notes/attachments to an STO item combination.
  /// It does so by allowing you to pass in an optional NotesService and/or
  /// AttachmentsService object.  These services are assumed to be preconfigured
  /// with the appropriate WhatDataContexts desired.  Once that occurs, using the
  /// toolstrip buttons and associated dialogs and icons you can view and manipulate
  /// notes/attachments for STO item.  If there are any notes/attachments associated
  /// to the context through the services object a document/clip icon will be displayed.
  /// There is also a 'save' capability through messaging.  This will allow you to 
  /// optionally have those persisted to the database when a Xaction persists its data.
  /// 
  /// This agent expects the following configuration:
  ///     The working set must be an Sage.AOF.TaskSession object.
  ///
  /// This agent also supports messaging.  It currently supports the Save MessageTypeDescriptor
  /// which will optionally persist the notes/attachments if their DataSets are dirty.  It also
  /// supports the IsDirty messageTypedescriptor which will return TRUE is the DataSets are dirty
  /// and NOT saved.
  /// See <SGSYSROOT>\Base\Config\Messaging\Messages_DeepEditing.xml 
  ///     MessageTypeDescriptor Save
  ///     MessageTypeDescriptor IsDirty
  /// </summary>
  [Description("Adds special behavior to ToolStripItem(s) for notes and attachments.")]
  [AgentTargets("IsDirty")]
  [Category("Menus & Toolbars")]
  [AgentTargets("Save")]
  public class SingleStoItemNotesAndAttachmentsAgent : Sage.AOF.Agent
  {
    string _notesServiceKey = "NotesService";
    string _attachmentsServiceKey = "AttachmentsService";
    string _notesToolStripBtnKey = "NotesToolStripButton";
    string _attachmentsToolStripBtnKey = "AttachmentsToolStripButton";
    string _stoDtKey = "StoItemDataTable";
    string _ownerControlKey = "OwnerControl";
    string _onClickEventKey = "OnLaunchDlgEvent";

 
    private ToolStripButton _notesToolStripBtn = null;
    private ToolStripButton _attachmentsToolStripBtn = null;

    //Pre-load these images for reference
    private Bitmap _noteBmpHasNone = null;
    private Bitmap _noteBmpHasSome = null;
    private Bitmap _attachmentBmpHasNone = null;
    private Bitmap _attachmentBmpHasSome = null;

    private Sage.Business.AOF.Services.NotesService _notesService = null;
    private Sage.Business.AOF.Services.AttachmentsService _attachmentsService = null;
    private NotesDlg _notesDlg = null;
    private AttachmentsDlg _attachmentsDlg = null;

    private BindingManagerBase _bindingMgr = null;
    // The item row that the dialogs were last opened for.
    private DataRow _drStoItem = null;

    private DataSet _dsNotes = null;
    private DataSet _dsAttachments = null;

    private Control _owner = null;

    private DataTable _stoDt;

    private bool _bSaveOnStoItemCommit = false;
    private event EventHandler<NotesAndAttachmentsOnLaunchDialogEventArgs> _onLaunchDlgEvent;

    private bool _isDirty = false;

    #region "Agent overrides"

    /// <summary>
    /// The order matters. The working-set values must be read before the binding manager can be
    /// looked up from _owner and _stoDt. The bitmaps must exist before ConfigureToolStripButtons,
    /// because RefreshImage assigns them to the buttons.
    /// </summary>
    protected override void OnActivate()
    {
      // Get all working set objects
      // then wire up notes/attachments
      // then configure the newly acquired buttons to toolstrip
      ExtractParamsFromWorkingSet();
      GetBindingManager();
      InitializeBmps();
      AddEventHandlers();
      // This runs last so the first image reflects the row that is current at activation; later
      // rows are handled by _bindingMgr_CurrentChanged.
      ConfigureToolStripButtons();
    }
    #endregion

    private void ConfigureToolStripButtons()
    {
      // Either button may be absent from the working set, and a missing button is simply left
      // unconfigured.
      if (_notesToolStripBtn != null)
      {
        ConfigureToolStripButton(_notesToolStripBtn, NotesOrAttachments.Notes);
      }

      if (_attachmentsToolStripBtn != null)
      {
        ConfigureToolStripButton(_attachmentsToolStripBtn, NotesOrAttachments.Attachments);
      }
    }

    /// <summary>
    /// This method is responsible for setting up most of the agents properties.
    /// Typically these are set through the constructor or through the call to 
    /// Configure()--but this agent takes as one of its assumptions that 
    /// the pertinent arguments are in the working set as Workingset InParameters.
    /// </summary>
    private void ExtractParamsFromWorkingSet()
    {
      string strMsg = string.Empty;
      // Every key is optional here. Only the type of the working set is enforced, and anything
      // other than a TaskSession throws.
      if (base.workingSet is TaskSession)
      {
        if (workingSet.Contains(_notesServiceKey))
        {
          _notesService = (NotesService)workingSet.GetValue(_notesServiceKey);
        }

        if (workingSet.Contains(_attachmentsServiceKey))
        {
          _attachmentsService = (AttachmentsService)workingSet.GetValue(_attachmentsServiceKey);
        }

        if (workingSet.Contains(_notesToolStripBtnKey))
        {
          _notesToolStripBtn = (ToolStripButton)workingSet.GetValue(_notesToolStripBtnKey);
        }

        if (workingSet.Contains(_attachmentsToolStripBtnKey))
        {
          _attachmentsToolStripBtn = (ToolStripButton)workingSet.GetValue(_attachmentsToolStripBtnKey);
        }

        if(workingSet.Contains(_stoDtKey))
        {
          _stoDt = (DataTable) workingSet.GetValue(_stoDtKey);
        }

        if(workingSet.Contains(_ownerControlKey))
        {
          _owner = (Control)workingSet.GetValue(_ownerControlKey);
        }

        if(workingSet.Contains(_onClickEventKey))
        {
          // The working-set value must be a delegate of exactly this type, or the cast throws.
          _onLaunchDlgEvent = (EventHandler<NotesAndAttachmentsOnLaunchDialogEventArgs>)
            workingSet.GetValue(_onClickEventKey);
        }

      }
      else
      {
        strMsg = Resources.MsgTaskSessionRequired;

        // The resource message is a format string whose placeholder receives this agent's type
        // name.
        throw new ArgumentException(
          string.Format(System.Threading.Thread.CurrentThread.CurrentCulture,
                        strMsg, this.GetType().Name));
      }
    }

    /// <summary>
    /// This method is responsible for pre-loading (cached) all necessary
    /// bitmaps required for images on button.
    /// </summary>
    private void InitializeBmps()
    {
      // Bitmaps are created only for services that exist. RefreshImage reads a pair only when its
      // service is non-null, so a null bitmap is never shown.
      if (_notesService != null)
      {
        _noteBmpHasNone = new Bitmap(Resources.NoteNone);
        _noteBmpHasSome = new Bitmap(Resources.NoteSome);
      }

      if (_attachmentsService != null)
      {
        _attachmentBmpHasNone = new Bitmap(Resources.AttachmentNone);
        _attachmentBmpHasSome = new Bitmap(Resources.AttachmentSome);
      }
    }

    /// <summary>
    /// This own is responsible for the BindingManagerBase which is needed
    /// to effectively display notes/attachment for the IDT currently bound to
    /// the owner control.
    /// </summary>
    private void GetBindingManager()
    {
      // The owner is a form or a usercontrol
      if (_owner is Form)
      {
        Form frmOwner = _owner as Form;
        // Each owner has its own BindingContext, so the manager must come from the control that
        // actually binds _stoDt to track the row it displays.
        _bindingMgr = frmOwner.BindingContext[_stoDt];
      }
      else if (_owner is UserControl)
      {
        UserControl uctrlOwner = _owner as UserControl;
        _bindingMgr = uctrlOwner.BindingContext[_stoDt];
      }

      // This subscription drives the cache reset and image refresh on every row change. It is
      // removed in RemoveEventHandlers.
      _bindingMgr.CurrentChanged += new EventHandler(_bindingMgr_CurrentChanged);
    }

    /// <summary>
    /// This method will get the current row from the BindingManagerBase member.
    /// </summary>
    private DataRow GetCurrentDataRow()
    {
      // While binding is suspended, or the table has no rows, there is no current row. Callers
      // treat null as "nothing to show".
      if(_bindingMgr.IsBindingSuspended || _bindingMgr.Count == 0)
      {
        return null;
      }

      DataRowView drvCurrent = _bindingMgr.Current as DataRowView;
      return drvCurrent.Row;
    }

    /// <summary>
    /// This method will refresh the toolstrip image of the respective button.
    /// </summary>
    private void RefreshImage(ToolStripButton buttonToConfigure, NotesOrAttachments itemType)
    {
      // Both a missing row and a missing button are tolerated, so the CurrentChanged handler can
      // call this for either button unconditionally.
      DataRow dataRow = GetCurrentDataRow();

      if (dataRow == null || buttonToConfigure == null)
      {
        return;
      }

      if (itemType == NotesOrAttachments.Notes && _notesService != null)
      {
        // The data set is fetched once per current row and then reused. The dialog edits this same
        // instance, so the count below includes unsaved edits. _bindingMgr_CurrentChanged clears
        // the cache so the next row fetches its own.
        if (_dsNotes == null)
        {
          _dsNotes = _notesService.GetNotes(dataRow);
        }

        int iNumOfNotes = Sage.Business.AOF.Services.NotesService.GetNumberOfNotes(_dsNotes);
        // Only zero versus non-zero matters; for example, 1 and 12 notes show the same image.
        buttonToConfigure.Image = (iNumOfNotes > 0 ? _noteBmpHasSome : _noteBmpHasNone);
      }
      else if(itemType == NotesOrAttachments.Attachments && _attachmentsService != null)
      {
        if (_dsAttachments == null)
        {
          _dsAttachments = _attachmentsService.GetAttachments(dataRow);
        }

        int iNumOfAttachments = Sage.Business.AOF.Services.AttachmentsService.GetNumberOfAttachments(_dsAttachments);
        buttonToConfigure.Image = (iNumOfAttachments > 0 ? _attachmentBmpHasSome : _attachmentBmpHasNone);
      }
    }

    /// <summary>
    /// A general method for configuring a passed in toolstripbutton
    /// </summary>
    /// <param name="buttonToConfigure">the toolstripbutton to configure</param>
    /// <param name="itemType">What type of button is it (notes or attachments)</param>
    private void ConfigureToolStripButton(ToolStripButton buttonToConfigure, NotesOrAttachments itemType)
    {
      // General configuration specific to notes/attachments button
      buttonToConfigure.DisplayStyle = ToolStripItemDisplayStyle.Image;
      // Scaling is off so the cached bitmaps are drawn at their own size.
      buttonToConfigure.ImageScaling = ToolStripItemImageScaling.None;

      //So not only do I add the notes/attachments button directly to the toolstrip,
      // but there is also a property I surface for notes/attachments button that
      // sets the property of this agent.  Once I get that I have to determine
      // whether or not there is a note or attachment for a given STO item being
      // viewed.
      RefreshImage(buttonToConfigure, itemType);

      buttonToConfigure.ToolTipText = (itemType == NotesOrAttachments.Notes ?
                                         Resources.MsgNotes : Resources.MsgAttachments);

    }

    /// <summary>
    /// This method will configure and wire up the appropriate event handlers.
    /// </summary>
    private void AddEventHandlers()
    {
      if (_notesToolStripBtn != null)
      {
        _notesToolStripBtn.Click += new EventHandler(_notesToolStripBtn_Click);
      }
      if (_attachmentsToolStripBtn != null)
      {
        _attachmentsToolStripBtn.Click += new EventHandler(_attachmentsToolStripBtn_Click);
      }

      // Effectively are we going to save changes to notes/attachments when the row is commited
      if (_bSaveOnStoItemCommit)
      {
        // No sense listening when there is nothing to do when they commit--
        // if there's no button
        if (_notesToolStripBtn != null || _attachmentsToolStripBtn != null)
        {
          // This fires for every change to the table, but the handler acts only on Commit.
          _stoDt.RowChanged += new DataRowChangeEventHandler(_stoDt_RowChanged);
        }
      }
    }

    /// <summary>
    /// This method will remove all event handlers--very important from a memory
    /// standpoint
    /// </summary>
    private void RemoveEventHandlers()
    {
      if (_notesToolStripBtn != null)
      {
        // A new delegate instance still removes the earlier subscription, because delegates
        // compare equal by target and method.
        _notesToolStripBtn.Click -= new EventHandler(_notesToolStripBtn_Click);
      }
      if (_attachmentsToolStripBtn != null)
      {
        _attachmentsToolStripBtn.Click -= new EventHandler(_attachmentsToolStripBtn_Click);
      }

      // Effectively are we going to save changes to notes/attachments when the row is commited
      if (_bSaveOnStoItemCommit)
      {
        // No sense listening when there is nothing to do when they commit--
        // if there's no button
        if (_notesToolStripBtn != null || _attachmentsToolStripBtn != null)
        {
          _stoDt.RowChanged -= new DataRowChangeEventHandler(_stoDt_RowChanged);
        }
      }

      if(_bindingMgr != null)
      {
        _bindingMgr.CurrentChanged -= new EventHandler(_bindingMgr_CurrentChanged);
      }
    }

    private void UpdateDirtyStatus(DataSet ds)
    {
      //If we're not dirty, and the ds says it is, then we have to set this flag
      if (!_isDirty && ds.HasChanges())
      {
        if (_bSaveOnStoItemCommit)
        {
          // If the row is unchanged, we must set it to Modified because we
          // have changes that we want to persist when row is committed
          DataRow currentRow = GetCurrentDataRow();
          // SetModified is valid only on an Unchanged row, hence the check. Marking the item row
          // modified gives it pending changes, so committing it leads to the Commit RowChanged
          // that saves the notes and attachments.
          if (currentRow.RowState == DataRowState.Unchanged)
          {
            currentRow.SetModified();
          }
        }

        //Small optimization so we don't always have to explicitly ask 
        //each ds and aren't constantly having to reset this flag.
        _isDirty = true;
      }
    }

    /// <summary>
    /// Persist the notes and attachments
    /// </summary>
    private void SaveNotesAttachments()
    {
      // A dialog exists only if its button was clicked at least once, so unopened kinds have
      // nothing to save.
      if (_notesDlg != null)
      {
        _notesDlg.UpdateNotes();
      }

      if (_attachmentsDlg != null)
      {
        _attachmentsDlg.UpdateAttachments();
      }

      // Reset flag
      _isDirty = false;
    }

    void _stoDt_RowChanged(object sender, DataRowChangeEventArgs e)
    {
      // Only save notes/attachments if notes/attachments are indeed dirty.
      // No need to always commit.
      if (e.Action == DataRowAction.Commit && _isDirty)
      {
        SaveNotesAttachments();
      }
    }

    void _bindingMgr_CurrentChanged(object sender, EventArgs e)
    {
      // This event is hit when the user gets a new/different current row or the user
      // force saves (which results in the data dropping).  In either case we must
      // get rid of the currently cached data sets.
      if (_dsNotes != null)
      {
        // Disposing and nulling the cached sets forces RefreshImage below to fetch the data of the
        // new current row.
        _dsNotes.Dispose();
        _dsNotes = null;
      }

      if (_dsAttachments != null)
      {
        _dsAttachments.Dispose();
        _dsAttachments = null;
      }

      RefreshImage(_notesToolStripBtn, NotesOrAttachments.Notes);
      RefreshImage(_attachmentsToolStripBtn, NotesOrAttachments.Attachments);
      // The dialogs still hold the previous row's unsaved edits, so the dirty flag stays until
      // they are saved, unless that row has been deleted or removed.
      if (_drStoItem != null && (_drStoItem.RowState == DataRowState.Deleted || _drStoItem.RowState == DataRowState.Detached))
      {
        _isDirty = false;
      }
    }

    void _notesToolStripBtn_Click(object sender, EventArgs e)
    {
      try
      {
        if (_notesService != null)
        {
          // Commit any changes so there won't be any out of sync data.
          _bindingMgr.EndCurrentEdit();

          //This can be a lengthy process
          _owner.Cursor = Cursors.WaitCursor;

          if (_notesDlg == null)
          {
            _notesDlg = new NotesDlg(_notesService);
          }

          // Get current data row from binding manager
          DataRow dataRow = GetCurrentDataRow();
          _drStoItem = dataRow;
          string strDialogTitle = null;

          // The launch event is optional. Handlers may set DialogTitle; otherwise the title stays
          // null.
          if (_onLaunchDlgEvent != null)
          {
            NotesAndAttachmentsOnLaunchDialogEventArgs args
                   = new NotesAndAttachmentsOnLaunchDialogEventArgs(dataRow, 
                                                                    NotesOrAttachments.Notes);
            _onLaunchDlgEvent(this, args);
            strDialogTitle = args.DialogTitle;
          }

          _notesDlg.ShowDialog(dataRow, _dsNotes, strDialogTitle);

          // Button might have changed.
          UpdateDirtyStatus(_dsNotes);

          RefreshImage(_notesToolStripBtn, NotesOrAttachments.Notes);
        }
      }
      finally
      {
        // The finally block restores the cursor even if the dialog or the service throws. In this
        // handler it also runs when the wait cursor was never set.
        this._owner.Cursor = Cursors.Default;
      }
    }

    void _attachmentsToolStripBtn_Click(object sender, EventArgs e)
    {
      try
      {
        // Unlike the notes handler, the wait cursor is set here before the service check.
        _owner.Cursor = Cursors.WaitCursor;

        if (_attachmentsService != null)
        {
          //Commit any changes so there won't be any out of sync data.
          _bindingMgr.EndCurrentEdit();
          if (_attachmentsDlg == null)
          {
            _attachmentsDlg = new AttachmentsDlg(_attachmentsService);
          }

          // Get current data row from binding manager
          DataRow dataRow = GetCurrentDataRow();
          _drStoItem = dataRow;

          string strDialogTitle = null;
          if (_onLaunchDlgEvent != null)
          {
            NotesAndAttachmentsOnLaunchDialogEventArgs args
                   = new NotesAndAttachmentsOnLaunchDialogEventArgs(dataRow, 
                                                                    NotesOrAttachments.Attachments);
            _onLaunchDlgEvent(this, args);
            strDialogTitle = args.DialogTitle;
          }

          // A null or empty title falls back to the overload without a title, which keeps the
          // dialog's own caption.
          if (string.IsNullOrEmpty(strDialogTitle))
          {
            _attachmentsDlg.ShowDialog(dataRow, _dsAttachments);
          }
          else
          {
            _attachmentsDlg.ShowDialog(dataRow, _dsAttachments, strDialogTitle);
          }

          UpdateDirtyStatus(_dsAttachments);

          RefreshImage(_attachmentsToolStripBtn, NotesOrAttachments.Attachments);
        }
      }
      finally
      {
        this._owner.Cursor = Cursors.Default;
      }
    }

    #region "SurfableProperties"

    /// <summary>
    /// To set/get the name of the toolsstrip button that is responsible for
    /// notes.  Assume that has already been placed on the toolstrip and
    /// around somewhere in the working set (since strings can be passed around).
    /// </summary>
    [Category("Agent Properties")]
    [Description("ToolStrip button representing notes.  Required to be in working set if displaying notes.")]
    public string NotesToolStripButton
    {
      get
      {
        return _notesToolStripBtnKey;
      }
      set
      {
        _notesToolStripBtnKey = value;
      }
    }

    /// <summary>
    /// To set/get the name of the toolsstrip button that is responsible for
    /// attachments.  Assume that has already been placed on the toolstrip and
    /// around somewhere in the working set (since strings can be passed around).
    /// </summary>
    [Category("Agent Properties")]
    [Description("ToolStrip button representing attachments.  Required to be in working set if displaying attachments.")]
    public string AttachmentsToolStripButton
    {
      get
      {
        return _attachmentsToolStripBtnKey;
      }
      set
      {
        _attachmentsToolStripBtnKey = value;
      }
    }

    /// <summary>
    /// To set/get the name of the Control that is responsible for being the owner
    /// of the StoItemDataTable provided below.
    /// </summary>
    [Category("Agent Properties")]
    [Description("Owner control that has bound item with provided StoItemDataTable.  Required to be in working set.")]
    public string OwnerControl
    {
      get
      {
        return _ownerControlKey;
      }
      set
      {
        _ownerControlKey = value;
      }
    }

    /// <summary>
    /// To set/get the name of the DataTable that is the source of the current
    /// STO item.  This agent will set up event handlers listening for changes to
    /// this data table.  Required to be pre-configured/bound on another control and 
    /// available in working set.
    /// </summary>
    [Category("Agent Properties")]
    [Description("A DataTable representing the STO item in context.  Required to be in working set.")]
    public string StoItemDataTable
    {
      get
      {
        return _stoDtKey;
      }
      set
      {
        _stoDtKey = value;
      }
    }

    /// <summary>
    /// To set/get the name of the NotesService.  The NotesService is the object
    /// responsible for 'understanding' notes and what behaviors can be executed 
    /// against notes.  Define what notes are by using the service (set the contexts).
    /// Those contexts are used to retreive notes for an STO item combination.
    /// </summary>
    [Category("Agent Properties")]
    [Description("The underlying NotesService object for this grid.  If not supplied in WorkingSet, no notes column will be added to grid.")]
    public string NotesService
    {
      get
      {
        return _notesServiceKey;
      }
      set
      {
        _notesServiceKey = value;
      }
    }

    /// <summary>
    /// To set/get the name of the AttachmentssService.  The AttachmentsService is the object
    /// responsible for 'understanding' attachments and what behaviors can be executed 
    /// against attachments.  Define what attachments are by using the service (set the contexts)
    /// those contexts are used to retreive attachments for an STO item combination.
    /// </summary>
    [Category("Agent Properties")]
    [Description("The underlying AttachmnentsService object for this grid.  If not supplied in WorkingSet, no attachments column will be added to grid.")]
    public string AttachmentsService
    {
      get
      {
        return _attachmentsServiceKey;
      }
      set
      {
        _attachmentsServiceKey = value;
      }
    }

    [Category("Agent Properties")]
    [Description("Object that will fire an event when user launches notes/attachments dialogs.  Optionally included in WorkingSet.")]
    public string OnLaunchDlgEvent
    {
      get 
      {
        return _onClickEventKey;
      }
      set
      {
        _onClickEventKey = value;
      }
    }

    /// <summary>
    /// Flag that controls whether or not notes/attachments are persisted
    /// when the related STO Item row is committed.  Set this to TRUE if
    /// you want notes/attachments to be persisted when the STO Item row is committed
    /// (on stoDT RowChanged event and data row action equals Commit).
    /// </summary>
    [Category("Agent Properties")]
    [Description("Flag that controls whether or not notes/attachments are persisted when the related STO Item row is committed.  Set this to TRUE if you want notes/attachments to be persisted when the STO Item row is committed (on stoDT RowChanged event and data row action equals Commit).")]
    public bool bSaveOnStoItemCommit
    {
      set
      {
        _bSaveOnStoItemCommit = value;
      }
      get
      {
        return _bSaveOnStoItemCommit;
      }
    }

    #endregion

    #region "Agent Targets"
    /// <summary>
    /// Message is used to persist dirty notes/attachments same way
    /// as you would by calling SaveNotesAttachments method but
    /// through messaging.  Also, valid to call in conjunction with
    /// bSaveOnSTOItemCommit = true because it won't do anything
    /// if the Save method is attempted and notes/attachments weren't dirty.
    /// 
    /// It will send back an Error response if there was some sort of user defined error
    /// complete with All exceptions.
    /// </summary>
    string Save(IMessageTypeDescriptorReader reader, object argument)
    {
      // The argument itself is not used; only reader is required to be non-null.
      ArgumentValidator.ValidateNonNullReference(reader, "reader", "SingleStoItemNotesAndAttachmentsAgent.Save");

      // The response defaults to success, so a call with nothing dirty still succeeds. Any
      // exception from saving becomes an ErrorResponse instead of propagating to the sender.
      string strXml = new SuccessResponse().Xml;
      try
      {
        SaveNotesAttachments();
      }
      catch (Exception ex)
      {
        strXml = new ErrorResponse(ex).Xml;
      }
      return strXml;
    }

    /// <summary>
    /// Message is used to ask state about whether notes/attachments are dirty.
    /// 
    /// True means they are dirty--false means they are not.
    /// </summary>
    string IsDirty(IMessageTypeDescriptorReader reader, object argument)
    {
      // As in Save, only reader is validated and argument is ignored.
      ArgumentValidator.ValidateNonNullReference(reader, "reader", "SingleStoItemNotesAndAttachmentsAgent.Save");

      SuccessResponse successResponse = new SuccessResponse(Constants.IsDirty);
      // The flag is sent as the text of bool.ToString, that is "True" or "False", typed as an
      // xsd:string.
      ReturnParam returnParam = new ReturnParam(Constants.IsDirty, _isDirty.ToString(), "xsd:string");
      successResponse.ReturnParams.Add(returnParam);

      return successResponse.Xml;
    }
    #endregion


    #region "IDispose"
    /// <summary>
    /// Disposal also disposes the buttons, the table and the owner control taken from the working
    /// set. The agent therefore acts as their owner, and they must not be used after the agent is
    /// disposed.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      try
      {
        if (disposing)
        {
          // Remove all registered event handlers
          RemoveEventHandlers();

          //Dispose of the bitmaps
          if (_noteBmpHasNone != null)
          {
            _noteBmpHasNone.Dispose();
          }

          if (_attachmentBmpHasNone != null)
          {
            _attachmentBmpHasNone.Dispose();
          }

          if (_noteBmpHasSome != null)
          {
            _noteBmpHasSome.Dispose();
          }

          if (_attachmentBmpHasSome != null)
          {
            _attachmentBmpHasSome.Dispose();
          }

          if (_notesDlg != null)
          {
            _notesDlg.Dispose();
          }

          if (_attachmentsDlg != null)
          {
            _attachmentsDlg.Dispose();
          }

          if (_notesToolStripBtn != null)
          {
            _notesToolStripBtn.Dispose();
          }

          if (_attachmentsToolStripBtn != null)
          {
            _attachmentsToolStripBtn.Dispose();
          }

          if (_stoDt != null)
          {
            _stoDt.Dispose();
          }

          if (_owner != null)
          {
            _owner.Dispose();
          }
        }
      }
      finally
      {
        // Now call the base class Dispose method
        base.Dispose(disposing);
      }
    }
    #endregion
  }
}
