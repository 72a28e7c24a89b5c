/*
 * Builds a screen for choosing a new password. A toolbar has Cancel and Done buttons that call the
 * view model, and one section holds an optional message, the new-password field, a strength bar
 * and the retype field. Each field is bound to its view-model property. The view model raises
 * NewPasswordScore with a value, and the handler feeds it into the bar's length and colour.
 */
using Android.Graphics;
using Android.Text;
using Android.Views;
using JalneTia.Framework.Controls;

namespace JalneTia
{
	public class ChangePasswordView : ToolBarTableView<ChangePasswordViewModel>
	{
		#region Private members

		ListLabelledEditText _newPassword;
		HorizontalProgressBar _progressBar;
		#endregion

		#region Constructors

		public ChangePasswordView(MainActivity mainActivity, ChangePasswordViewModel viewModel) : base(mainActivity, viewModel)
		{
		}

		#endregion

		/// <summary>
		/// Initializes the ToolBar with the ViewModel.
		/// </summary>
		/// <param name="toolBar">toolbar; Android.Widget.ToolBar</param>
		protected override void InitializeToolBar(ToolBar toolBar)
		{
			toolBar.Title = AppStrings.ChooseNewPassword;

			ToolBarButton leftButton = new ToolBarButton(Context, SystemButtonType.Cancel, delegate
			{
				ViewModel.Cancel();
			});
			toolBar.LeftView = leftButton;

			ToolBarButton rightButton = new ToolBarButton(Context, SystemButtonType.Done, delegate
			{
				ViewModel.ChangePassword();
			});
			toolBar.RightView = rightButton;
		}

		/// <summary>
		/// Initializes the views in the TableView.
		/// </summary>
		/// <param name="tableView">table view; Android.Widget.TableView</param>
		protected override void InitializeTableView(TableView tableView)
		{
			TableViewSection mainSection = new TableViewSection(Context);
			tableView.Sections.Add(mainSection);

			// The message row is added only when the view model supplies non-empty title text.
			if (!string.IsNullOrEmpty(ViewModel.TitleText))
			{
				ListTextView messageView = new ListTextView(Context, ViewModel.TitleText)
				{
					IsMultiline = true,
					Gravity = GravityFlags.Center
				};
				mainSection.Add(messageView);
			}

			// The bar must exist before it is added to the section, so it is created first; adding
			// it between the two fields places it under the new-password entry.
			CreateProgressBarControl();
			_newPassword = CreatePasswordControl(AppStrings.NewPassword, "Text", "NewPassword");
			mainSection.Add(_newPassword);
			mainSection.Add(_progressBar);
			mainSection.Add(CreatePasswordControl(AppStrings.RetypeNewPassword, "Text", "RetypeNewPassword"));
			ViewModel.NewPasswordScore += HandleNewPasswordScore;
		}

		protected override void OnShow()
		{
			ViewModel.SendScreenData();
			// Focus can be requested here only because InitializeTableView has already created the
			// new-password field.
			_newPassword.RequestFocus();
		}

		/// <summary>
		/// Both fields use a text-password input type and bind the given control property to the
		/// named view-model property.
		/// </summary>
		ListLabelledEditText CreatePasswordControl(string hint, string bindingSource, string bindingTarget)
		{
			var passwordControl = new ListLabelledEditText(Context)
				{
					Hint = hint,
					InputType =		
					InputTypes.ClassText | InputTypes.TextVariationPassword
				};
			passwordControl.Bindings.Add(bindingSource, ViewModel, bindingTarget);
			return passwordControl;
		}

		void CreateProgressBarControl()
		{
			_progressBar = new HorizontalProgressBar(Context)
			{
				BackgroundColor = ColorHelper.Zinc,
				Height = 8,
			};
		}

		void HandleNewPasswordScore(object sender, float progress)
		{
			// Returns early on a score that arrives before InitializeTableView has created the
			// bar.
			if (_progressBar == null)
				return;
			_progressBar.ProgressBarColor = ChangeProgressBarColor(progress);
			_progressBar.Progress = progress;
		}

		/// <summary>
		/// Bands: below 0.5 gives Laser, 0.5 to 0.75 inclusive gives Blueprint, and above 0.75
		/// gives Lawn; for example 0.4, 0.75 and 0.8 give each colour in turn.
		/// </summary>
		Color ChangeProgressBarColor(float value)
		{
			if (value < 0.5f)
			{
				return ColorHelper.Laser;
			}
			else if (0.5f <=value && value <= 0.75f)
			{
				return ColorHelper.Blueprint;
			}
			else
			{
				return ColorHelper.Lawn;
			}
		}
	}

}
