namespace TELBEZO.Hive.Cms
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Input;

	#region Usage

	//
	// This class is used to override the current mouse cursor, typically used when you want
	// to display the "wait" cursor while you're busy and the expect the "normal" cursor when finished.
	//
	// Usage:
	//
	// // To set a new Cursor
	// using(new OverrideCursor(Cursors.Wait))
	// {
	//	// Do some time taking code here...
	// }
	//

	#endregion

	public class OverrideCursor : IDisposable
	{
		/// <summary>
		/// One static stack shared by every instance, so nested usings restore the cursor that was
		/// active before.
		/// </summary>
		private static readonly Stack<Cursor> s_Stack = new Stack<Cursor>();

		public OverrideCursor(Cursor changeToCursor)
		{
			s_Stack.Push(changeToCursor);
			Mouse.OverrideCursor = changeToCursor;
		}

		#region IDisposable Members

		public void Dispose()
		{
			s_Stack.Pop();

			// Dispose in reverse order of construction: Pop removes the top entry whichever
			// instance is disposed. An empty stack clears the override with null.
			Mouse.OverrideCursor = s_Stack.Count > 0 ? s_Stack.Peek() : null;
		}

		#endregion
	}
}
