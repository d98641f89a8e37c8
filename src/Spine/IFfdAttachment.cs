/*
 * Attachments reporting whether deformation keyframes from a source attachment apply.
 */
namespace Spine {
	public interface IFfdAttachment {
		bool ApplyFFD (Attachment sourceAttachment);
	}
}
