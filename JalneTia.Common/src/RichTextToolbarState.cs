/*
 * Name, on/off state and optional value of one rich-text toolbar entry.
 */
namespace JalneTia
{
	public class RichTextToolbarState
	{
		public string Name { get; set; }
		public bool State { get; set; }
		public object Value { get; set; }
	}
}
