/*
 * UserAction records which screen and view the user interacted with. LogQueue keeps these records
 * in insertion order and hands back the oldest first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalneTia
{
	public class LogQueue : List<UserAction>
	{
		public void Enqueue(UserAction action)
		{
			this.Add(action);
		}

		public UserAction Dequeue()
		{
			if (!this.Any())
				return default(UserAction);

			// Takes the first element and then removes the first equal item, which is that same
			// element. An empty queue returns a default UserAction with null names.
			var action = this.Take(1).FirstOrDefault();
			this.Remove(action);

			return action;
		}
	}

	public struct UserAction
	{
		public string ScreenName;
		public string ViewInteractedWithName;
		public DateTime Timestamp;

		public static UserAction Create(string screenName, string viewName)
		{
			// Timestamp is not set here, so it stays default(DateTime) unless the caller assigns
			// it.
			return new UserAction
			{
				ScreenName = screenName,
				ViewInteractedWithName = viewName
			};
		}
	}
}
