/*
 * Code-behind for the planner window. It binds the window to the given view model and closes it on
 * Cancel or Dispose. On Generate it hides the window before running generation, so the window
 * stays open but hidden until disposed.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Route_Planner
{
    /// <summary>
    /// Interaction logic for planner_view.xaml
    /// </summary>
    public partial class planner_view : Window, IDisposable
    {
        private planner_view_model vm;
        public planner_view(planner_view_model _vm)
        {
            InitializeComponent();
            vm = _vm;
            this.DataContext = vm;
        }

        private void Click_Cancel(object sender, RoutedEventArgs e)
        {
            Close();
        }

        public void Dispose()
        {
            Close();
        }

        private void Click_Generate(object sender, RoutedEventArgs e)
        {
            Hide();
            vm.Generate();
        }
    }
}
