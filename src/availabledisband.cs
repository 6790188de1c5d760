/*
 * Lets the user move samples between the MosaicWorker's Available and Disband lists, each shown as
 * a list box of pictures. Every move calls the worker by index and then rebuilds both list boxes
 * from the worker's lists, so list box positions match list positions. KeepSelected runs before a
 * single move, so a move with nothing chosen takes the first item.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace MosaicGen
{
    /// <summary>
    /// Interakční logika pro AvailableDisband.xaml
    /// </summary>
    public partial class AvailableDisband : Window
    {
        private MosaicWorker msW;
        public AvailableDisband(MosaicWorker msW)
        {
            InitializeComponent();
            this.msW = msW;
            ListboxLoad();
        }
        /// <summary>
        /// Both boxes are cleared and rebuilt, which also drops any selection.
        /// </summary>
        private void ListboxLoad()
        {
            AvailableListbox.Items.Clear();
            DisbandListBox.Items.Clear();
            foreach (Msquare m in msW.Available)
            {
                Image img = new Image();
                // Each sample is converted to a WPF BitmapSource so a System.Drawing picture can
                // show in a WPF Image.
                img.Source = MosaicGeneratorMainWindow.ToBitmapSource(m.Picture);
                AvailableListbox.Items.Add(img);
            }
            foreach (Msquare m in msW.Disband)
            {
                Image img = new Image();
                img.Source = MosaicGeneratorMainWindow.ToBitmapSource(m.Picture);
                DisbandListBox.Items.Add(img);
            }
        }
        private void toAvailable_Click(object sender, RoutedEventArgs e)
        {
            // If the source box is empty, KeepSelected leaves its index at -1 and the message
            // below appears; otherwise at least the first item is selected.
            KeepSelected();
            int index = DisbandListBox.SelectedIndex;
            if (index == -1)
            {
                MessageBox.Show("!!!"); return;
            }
            msW.MoveToAvailable(index);
            ListboxLoad();
        }
        private void toDisband_Click(object sender, RoutedEventArgs e)
        {
            KeepSelected();
            int index = AvailableListbox.SelectedIndex;
            if (index == -1)
            {
                MessageBox.Show("!!!"); return;
            }
            msW.MoveToDisband(index);
            ListboxLoad();
        }

        private void toDisbandAll_Click(object sender, RoutedEventArgs e)
        {
            // The count is read once and each pass moves the current first item, so with 3
            // available samples MoveToDisband(0) runs three times, with a rebuild after each.
            for (int i = msW.Available.Count(); i > 0; i--)
            {
                msW.MoveToDisband(0);
                ListboxLoad();
            }
        }

        private void toAvailableAll_Click(object sender, RoutedEventArgs e)
        {
            for (int i = msW.Disband.Count(); i > 0; i--)
            {
                msW.MoveToAvailable(0);
                ListboxLoad();
            }
        }
        /// <summary>
        /// Selects the first item in any non-empty box that has no selection.
        /// </summary>
        private void KeepSelected()
        {
            if (AvailableListbox.SelectedIndex == -1 && AvailableListbox.Items.Count > 0)
            {
                AvailableListbox.SelectedIndex = 0;
            }
            if (DisbandListBox.SelectedIndex == -1 && DisbandListBox.Items.Count > 0)
            {
                DisbandListBox.SelectedIndex = 0;
            }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The lists track the window height minus a fixed 91, so a 500-high window gives
            // 409-high lists.
            AvailableListbox.Height = this.Height - 91;
            DisbandListBox.Height = this.Height - 91;
        }

        private void MyCommandClose(object sender, ExecutedRoutedEventArgs e)
        {
            this.Close();
        }

        private void MyCommandHelp(object sender, ExecutedRoutedEventArgs e)
        {
            // Parts separated by /n become separate paragraphs in HelpWindow.
            HelpWindow hw = new HelpWindow("Move pictures from/to available/diband and by this, you choosed if you want used them now or not. Tjis will be saved just until you close this program. no longer./n Shorcuts:/n F1 - help, Ctrl+Q close/quit");
            hw.ShowDialog();
        }
    }

}
