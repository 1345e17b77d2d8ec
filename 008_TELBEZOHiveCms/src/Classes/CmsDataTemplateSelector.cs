using System.Windows;
using System.Windows.Controls;

namespace TELBEZO.Hive.Cms.Classes
{
	/// <summary>
	/// Selects the appropriate Data Template depending on the data type.
	/// </summary>
	public class CmsDataTemplateSelector : DataTemplateSelector
	{
		#region Methods

		// ************************************************************************
		/// <summary>
		/// Returns the appropriate Data Template depending on the data type.
		/// Overrides the base SelectTemplate method.
		/// </summary>
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
            // A null result makes WPF fall back to its default presentation for every item.
            return null;
		}

        #endregion
	}
}
