/*
 * Modal dialog that sets the grid size. Save checks that both inputs are valid numbers of at least
 * one, resizes the worker with columns as width and rows as height, and sets Apply so that the
 * caller redraws. Closing any other way leaves Apply false and the worker unchanged.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MosaicGen
{
    /// <summary>
    /// Interaction logic for SizeChanged.xaml
    /// </summary>
    public partial class SizeChanged : Window
    {

        MosaicWorker msW;
        public bool Apply=false;
        public SizeChanged()
        {
            InitializeComponent();
        }
        public SizeChanged(MosaicWorker msW)
        {
            InitializeComponent();
            this.msW = msW;
        }
        /// <summary>
        /// Prefills the two inputs with the current size.
        /// </summary>
        public SizeChanged(MosaicWorker msW, int rows, int columns)
        {
            InitializeComponent();
            this.msW = msW;
            this.NumericRows.SetValue(rows);
            this.NumericColumns.SetValue(columns);
        }

        private void MyCommandClose(object sender, ExecutedRoutedEventArgs e)
        {
            this.Close();
        }
        private void MyCommandSave(object sender, ExecutedRoutedEventArgs e)
        {
            if (NumericRows.IsValidate() && NumericColumns.IsValidate())
            {
                if (NumericRows.GetValue() < 1 || NumericColumns.GetValue() < 1)
                {
                    MessageBox.Show("Number greater than zero", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                int rows = NumericRows.GetValue();
                int columns = NumericColumns.GetValue();
                // Resize takes width first, so columns come before rows.
                msW.Resize(columns, rows);
                Apply = true;
                this.Close();
            }
            else
            {
                MessageBox.Show("Need a number", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        private void MyCommandHelp(object sender, ExecutedRoutedEventArgs e)
        {
            HelpWindow hW = new HelpWindow("Just choose size of your 'workdesk' and click apply./n Shorcuts:/n F1 - help, Ctrl+S save and close, Ctrl + Q close/quit");
            hW.ShowDialog();

        }

    }
}
