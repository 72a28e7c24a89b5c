/*
 * A tappable list row built on a Grid, with bindable title text and command. A tap briefly shows
 * pressed colours, runs the command, and then restores the normal colours.
 */
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace JalneTia
{
    public partial class ListHelpView : Grid
    {
        public static readonly BindableProperty TitleTextProperty = BindableProperty.Create(nameof(TitleText), typeof(string), typeof(ListHelpView));
        /// <summary>
        /// The command gets the tap's sender as its parameter. When it is unset, tapping only
        /// changes the colours.
        /// </summary>
        public static readonly BindableProperty TapCommandProperty = BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(ListHelpView));

        public string TitleText
        {
            get => (string)GetValue(TitleTextProperty);
            set => SetValue(TitleTextProperty, value);
        }

        public ICommand? TapCommand
        {
            get => (ICommand)GetValue(TapCommandProperty);
            set => SetValue(TapCommandProperty, value);
        }

        public ListHelpView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Pressed and released states set the same three colours, so the release fully undoes the
        /// press.
        /// </summary>
        private void OnPressedState()
        {
            this.Icon.TintColor = StyleHelper.BlueprintDark;
            this.TitleLabel.TextColor = StyleHelper.BlueprintDark;
            this.BackgroundColor = StyleHelper.Aluminium;
        }

        private void OnReleasedState()
        {
            this.Icon.TintColor = StyleHelper.Blueprint;
            this.TitleLabel.TextColor = StyleHelper.Blueprint;
            this.BackgroundColor = StyleHelper.White;
        }

        /// <summary>
        /// Execute runs before the 100 ms delay, so a slow command keeps the pressed look longer.
        /// With overlapping taps, each tap restores the colours on its own schedule.
        /// </summary>
        public async void OnTapped(object? sender, EventArgs e)
        {
            this.OnPressedState();
            this.TapCommand?.Execute(sender);
            await Task.Delay(100);
            this.OnReleasedState();
        }
    }
}
