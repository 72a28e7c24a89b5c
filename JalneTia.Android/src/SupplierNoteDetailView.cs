/*
 * Plugs the supplier entity, supplier note and supplier note attachment types into BaseNoteView,
 * so the supplier note editor uses the base toolbar, sections and actions unchanged.
 */
using JalneTia.Common;

namespace JalneTia
{
    public class SupplierNoteDetailView : BaseNoteView<SupplierNoteDetailViewModel, SupplierEntity, SupplierNoteEntity, SupplierNoteAttachmentEntity>
	{
		public SupplierNoteDetailView(MainActivity mainActivity, SupplierNoteDetailViewModel viewModel) : base(mainActivity, viewModel)
        {

		}
	}
}
