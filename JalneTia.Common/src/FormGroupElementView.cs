
/*
 * Titled section that fills its parent in both directions; AddElement appends views to its
 * children in call order.
 */
namespace JalneTia
{

    public class FormGroupElementView : SectionView
    {

        public FormGroupElementView(string title)
        {
            TitleText = title;
            SetStyling();
        }

        private void SetStyling()
        {
            HorizontalOptions = LayoutOptions.Fill;
            VerticalOptions = LayoutOptions.Fill;
        }



        public void AddElement(View view)
        {
            Children.Add(view);
        }

    }
}
