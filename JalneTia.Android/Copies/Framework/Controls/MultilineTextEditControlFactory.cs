/*
 * Creates the labelled multiline text editor, choosing the rich text editor when the
 * RichTextEnabled feature is on and the plain edit text otherwise, then sets it multiline with
 * medium entry size.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace JalneTia.Framework.Controls
{
	public class MultilineTextEditControlFactory
	{

		public static IMultilineTextEditor GetControl(Context context, string labelText)
		{
			var multilineTextEditor = FeatureToggleHelper.IsFeatureEnabled(Feature.RichTextEnabled)
				? (IMultilineTextEditor)new ListLabelledRichTextEditor(context, labelText)
				: new ListLabelledEditText(context, labelText);

			multilineTextEditor.IsMultiline = true;
			multilineTextEditor.EntrySize = MultilineEntrySize.Medium;
			return (IMultilineTextEditor) multilineTextEditor;
        }
        
	}
}
