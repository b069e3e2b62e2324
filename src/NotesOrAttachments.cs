/*
 * Names the two choices, notes and attachments, as fixed integers.
 */
namespace Sage.LS1.NotesAndAttachments
{
	public enum NotesOrAttachments
	{
		/// <summary>
		/// The explicit values keep each number stable if members are reordered.
		/// </summary>
		Notes = 0,
		Attachments = 1,
	}
}
