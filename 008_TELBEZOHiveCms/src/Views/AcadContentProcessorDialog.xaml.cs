/*
 * Code-behind for a WPF dialog that is owned by another window and bound to an AutoCAD content
 * processor view model. When the dialog loads, it disables the window, shows the view model's
 * scale factor multiplied by 1000 and divided by 8.33, awaits the view model's property loading,
 * and then re-enables the window. When the user edits the scale field, the value is converted back
 * and copied into the Y and Z fields. When the user picks a colour, the characters of the selected
 * entry are passed to the view model as bytes.
 */
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms.Views
{
    /// <summary>
    /// Interaction logic for AcadContentProcessorDialog.xaml
    /// </summary>
    public partial class AcadContentProcessorDialog : Window, IWindow
    {
        private readonly IAcadContentProcessorViewModel _viewModel;

        public AcadContentProcessorDialog(IAcadContentProcessorViewModel viewModel,
            IWindow ownerWindow)
        {
            InitializeComponent();

            Loaded += OnLoaded;

            Owner = (Window) ownerWindow;
            // The view model is also the binding source, so the XAML bindings and this code-behind
            // use the same instance.
            DataContext = _viewModel = viewModel;            
        }

        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (null != _viewModel)
            {

                // The window stays disabled while LoadPropertyValuesAsync runs; if that call
                // throws, the window is never re-enabled.
                IsEnabled = false;

                // For example, a ScaleFactor of 0.00833 is shown as 1.
                AcadSF.Text = $"{_viewModel.AcadBlockSettings.ScaleFactor * 1000 / 8.33}";

                await _viewModel.LoadPropertyValuesAsync();

                IsEnabled = true;

            }
        }

        public Window Self => this;

        private void AcadColor_ComboBox_SelectionChanged(object sender,
            SelectionChangedEventArgs e)
        {
            try
            {
                IEnumerable<KeyValuePair<string, string>> dataBack = null;
                var index = AcadColor_ComboBox.SelectedIndex;
                if (null != AcadColor_ComboBox.ItemsSource)
                    dataBack = AcadColor_ComboBox.ItemsSource as IEnumerable<KeyValuePair<string, string>>;

                // If ItemsSource is not a sequence of string pairs, or nothing is selected (index
                // -1), the handler does nothing.
                if (dataBack == null || index < 0) return;
                var t = dataBack.ElementAt(index).Value;
                // Each character of the selected Value becomes one byte; Convert.ToByte throws for
                // any character above 255, and the catch below writes that exception to the
                // console.
                _viewModel.ReadBits(t.ToList().Select(c => Convert.ToByte(c)).ToArray());
            }
            catch (Exception e3)
            {
                Console.WriteLine(e3);
            }
        }

        private void AcadRotation_KeyUp(object sender,
            KeyEventArgs e)
        {
        }

        private void AcadSF_KeyUp(object sender,
            KeyEventArgs e)
        {
            // If the text is not a number, the Y and Z fields are left unchanged.
            if (!double.TryParse(AcadSF.Text, out var dd)) return;
            // This reverses the conversion in OnLoaded: typing 1 gives 0.00833, which is written
            // to both Y and Z.
            var c = dd/1000.0*8.33;
            AcadSFY.Text = c.ToString();
            AcadSFZ.Text = c.ToString();
        }

        private void AcadSFY_KeyUp(object sender,
            KeyEventArgs e)
        {
        }

        private void AcadSFZ_KeyUp(object sender,
            KeyEventArgs e)
        {
        }

        void IWindow.Close()
        {
            this.Close();
        }

        private void txtTrigger_PreviewMouseLeftButtonDown(object sender,
            MouseButtonEventArgs e)
        {
            this.Close();
        }
    }
}
