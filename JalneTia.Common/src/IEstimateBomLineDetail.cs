/*
 * Opens an estimate BOM line for editing.
 */
namespace JalneTia
{
	public interface IEstimateBomLineDetail
	{
		void Edit(EstimateBOMLineEntity estimateLine);
	}
}
