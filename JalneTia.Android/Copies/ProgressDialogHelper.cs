/*
 * Shows one shared progress dialog and keeps a stack of titles. Nested Show and Hide pairs restore
 * the previous title, and the dialog is dismissed only when the last title is popped.
 */
using System;
using System.Collections.Generic;
using Android;
using Android.Content;

namespace JalneTia
{
	public class ProgressDialogHelper
	{
		private Context _context;
		private ProgressDialog _instance;
		private Stack<string> _stack = new Stack<string>();

		public ProgressDialogHelper(Context context)
		{
			_context = context;
		}

		public void Show(string title)
		{
			_stack.Push(title);

			if (_instance == null)
				_instance = new ProgressSpinnerDialog(_context);

			_instance.SetMessage(title);
			_instance.Show();
		}

		/// <summary>
		/// Pushes no title and reuses whatever dialog already exists; progress 0.375 becomes 38.
		/// </summary>
		public void ShowProgress(string title, float progress)
		{
			if (_instance == null)
				_instance = new ProgressBarDialog(_context);

			_instance.SetMessage(title);
			_instance.Progress = (int)Math.Round(progress * 100);
			_instance.Show();
		}

		public void Hide()
		{
			if (_instance == null) return;

			if (_stack.Count > 0)
				_stack.Pop();

			// While the activity is finishing, the title is still popped but the dialog is neither
			// dismissed nor updated.
			if (MainActivity.Instance.IsFinishing == true)
				return;

			if (_stack.Count == 0)
			{
				_instance.Dismiss();
				_instance = null;
			}
			else
			{
				_instance.SetMessage(_stack.Peek());
			}
		}
	}
}
