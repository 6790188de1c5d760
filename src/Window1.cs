/*
 * Editor window for creating sample squares: it lists the samples the MosaicWorker holds as
 * available, previews the selected one's picture, name and four edge numbers, and lets the user
 * load an image and save it as a new sample. Loading an image creates a pending square and sets
 * the changed flag; saving needs that square, integers in all four edge boxes and a name CanSave
 * accepts. A save writes the rendered picture as a BMP and the square's text form into a matching
 * .txt file, then reloads the worker's samples and the list. Edge boxes go red on a bad value
 * through a shared validate flag that any text change resets.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MosaicGen
{
    /// <summary>
    /// Interakční logika pro NewSample.xaml
    /// </summary>
    public partial class Window1 : Window
    {
        private MosaicWorker msW;
        /// <summary>
        /// Square built from the last loaded image, with placeholder name and edges until a save
        /// rebuilds it from the text boxes.
        /// </summary>
        private Msquare newMsquare;
        /// <summary>
        /// Set by loading an image or editing any text box and cleared after a confirmed save; it
        /// gates Save and the prompt in New.
        /// </summary>
        private bool changed;
        private List<Msquare> createdSquares = new List<Msquare>();
        /// <summary>
        /// One flag for all edge boxes: NumberValidation clears it on a bad value and TextChanged
        /// sets it again.
        /// </summary>
        private bool validate = true;
        public Window1()
        {
            InitializeComponent();
        }
        public Window1(MosaicWorker msW)
        {
            InitializeComponent();
            this.msW = msW;
            this.createdSquares = msW.Available;
            LoadListBox();
            changed = false;
        }

        /// <summary>
        /// Items are built in the order of msW.Available, so a list index is also an index into
        /// createdSquares, which the selection handler relies on; selecting index 0 brings up the
        /// first sample's preview.
        /// </summary>
        public void LoadListBox()
        {
            createdSquares = msW.Available;
            SamplesListBox.Items.Clear();
            foreach (Msquare m in createdSquares)
            {
                System.Windows.Controls.Image img = new System.Windows.Controls.Image();
                img.Source = MosaicGeneratorMainWindow.ToBitmapSource(m.Picture);
                SamplesListBox.Items.Add(img);
            }
            SamplesListBox.Focus();
            SamplesListBox.SelectedIndex = 0;
        }

        private void SamplesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the items, or Ctrl + click on the selected one, fires this handler with no
            // selection, and the guard skips that call.
            if (SamplesListBox.SelectedIndex != -1)
            {
                Msquare actualMsquare = createdSquares[SamplesListBox.SelectedIndex];
                PreviwPicture.Source = MosaicGeneratorMainWindow.ToBitmapSource(actualMsquare.Picture);
                PreviewDown.Text = actualMsquare.Down.ToString();
                PreviewUp.Text = actualMsquare.Up.ToString();
                PreviewLeft.Text = actualMsquare.Left.ToString();
                PreviewRight.Text = actualMsquare.Right.ToString();
                PreviewName.Text = actualMsquare.Name;
            }
        }

        private void MyCommandClose(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            this.Close();
        }

        private void MyCommandSave(object sender, ExecutedRoutedEventArgs e)
        {
            // The last branch is reached only when every TryParse succeeded, so up, down, left and
            // right are all set there.
            int up, down, left, right;
            if (!changed)
            {
                MessageBox.Show("No change, nothing to save", "Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else if (newMsquare == null)
            {
                MessageBox.Show("LoadImage first", "Watchout", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else if(!validate || !int.TryParse(NewUp.Text, out up) || !int.TryParse(NewDown.Text, out down)
                || !int.TryParse(NewLeft.Text, out left) || !int.TryParse(NewRight.Text, out right))
            {
                MessageBox.Show("Not all numbers are correct", "warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else
            {
                // The edges are parsed above, as a box may still hold focus and so be unchecked.
                // The name is taken as typed.
                newMsquare = new Msquare(newMsquare.Picture, this.NewName.Text, up, down, left, right);
                // When CanSave refuses the square, only a message box is shown and nothing is
                // written.
                if (msW.Loader.CanSave(newMsquare))
                {
                    Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                    // Samples are kept in a samples folder beside the executable.
                    string path = AppDomain.CurrentDomain.BaseDirectory + "samples\\";

                    //Ošetření předvolby jména a cesty k bitmapě
                    dlg.FileName = newMsquare.Name;
                    dlg.InitialDirectory = path;
                    dlg.DefaultExt = "*.bmp";
                    dlg.Filter = "Bmp images| *.bmp";


                    // Design pro vykreslení uložené bitmapy
                    Rect bounds = VisualTreeHelper.GetDescendantBounds(NewSquearePicture);
                    // The image control is rendered at 96 dpi, the size of its visual bounds, and
                    // encoded as BMP.
                    RenderTargetBitmap bmp = new RenderTargetBitmap((int)bounds.Width, (int)bounds.Height, 96, 96, PixelFormats.Pbgra32);
                    bmp.Render(NewSquearePicture);

                    BitmapEncoder bmpEncoder = new BmpBitmapEncoder();
                    bmpEncoder.Frames.Add(BitmapFrame.Create(bmp));

                    // ShowDialog returns a nullable bool, so comparing with true treats both
                    // cancel and null as no.
                    if (dlg.ShowDialog() == true)
                    {
                        // The chosen file name is replaced, so files always land in the samples
                        // folder under the square's name: a square named Tile is written to
                        // samples\Tile.bmp and samples\Tile.txt.
                        dlg.FileName = path + newMsquare.Name + ".bmp";
                        using (var stream = new MemoryStream())
                        {
                            bmpEncoder.Save(stream);
                            // The encoded BMP is buffered in memory and written in one call,
                            // replacing any file of that name.
                            File.WriteAllBytes(dlg.FileName, stream.ToArray());
                            // FileMode.Create overwrites an existing text file; closing the writer
                            // also closes this stream.
                            FileStream file = new FileStream(System.IO.Path.GetDirectoryName(dlg.FileName) + "\\" + System.IO.Path.GetFileNameWithoutExtension(dlg.FileName) + ".txt", FileMode.Create, FileAccess.Write);
                            StreamWriter writer = new StreamWriter(file);

                            writer.Write(newMsquare.ToString());
                            writer.Close();
                        }
                        // Reloading makes the new sample appear in the worker and in this window's
                        // list; clearing changed lets a later New skip the prompt.
                        msW.ReloadSquares();
                        LoadListBox();
                        changed = false;
                    }
                    // The reload runs whether or not the dialog was confirmed; a cancelled save
                    // stays unsaved.
                    msW.ReloadSquares();
                    LoadListBox();
                }
                else
                {
                    MessageBox.Show("jmeno už použito");
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Asks for confirmation only when there are unsaved changes, then loads an image file as
        /// the new pending square.
        /// </summary>
        private void MyCommandNew(object sender, ExecutedRoutedEventArgs e)
        {
            if (!changed || MessageBox.Show("New mosaic without saving?", "Attention", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                Microsoft.Win32.OpenFileDialog openDlg = new Microsoft.Win32.OpenFileDialog();
                openDlg.Filter = "Image Files(*.BMP;*.JPG;*.GIF;.*JPEG;*.TIFF;*.PNG)|*.TIFF;*.JPEG;*.BMP;*.JPG;*.GIF;*.PNG";
                if (openDlg.ShowDialog() == true)
                {
                    try
                    {
                        Bitmap b = new Bitmap(openDlg.FileName);
                        // Either caught exception, from loading or converting, leaves the pending
                        // square and the changed flag as they were and only shows a warning.
                        b = Msquare.Convert(b);
                        // The new square starts named NewName1 with all edges 0 until Save reads
                        // the text boxes.
                        newMsquare = new Msquare(b, "NewName1", 0, 0, 0, 0);
                        NewSquearePicture.Source = MosaicGeneratorMainWindow.ToBitmapSource(b);
                        changed = true;
                    }
                    catch (BadImageFormatException)
                    {
                        MessageBox.Show("Needs to be squared image", "warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    catch (ArgumentException)
                    {
                        MessageBox.Show("Not a readable image", "warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            }
        }

        /// <summary>
        /// Any edit marks the window as changed and clears the red mark and the shared validate
        /// flag, so a bad box is caught again on focus loss or by Save's parsing.
        /// </summary>
        private void TextChanged(object sender, TextChangedEventArgs e)
        {
            changed = true;
            ((TextBox)sender).Background = System.Windows.Media.Brushes.White;
            validate = true;
        }
        /// <summary>
        /// Runs when an edge box loses focus: a value that is not an integer, such as "3a", turns
        /// the box red, clears validate and pulls focus back to the box.
        /// </summary>
        private void NumberValidation(object sender, KeyboardFocusChangedEventArgs e)
        {
            int number;
            TextBox textBox = (TextBox)sender;
            if (!int.TryParse(textBox.Text, out number))
            {
                validate = false;
                textBox.Background = System.Windows.Media.Brushes.Red;
                textBox.Focus();
            }
        }

        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // HelpWindow splits this text on the literal two characters /n, so each part becomes
            // its own paragraph.
            HelpWindow hw = new HelpWindow("This windows is for creating new samples/images./nJust find and image !must be squeared! and best is 64x64, upload by Load Image button and than choose name and its sides./n Sides/edges work, that same numbers fit together (you can control with list of created samples)./n It is better to have it sied symetric, becaufe if it is not, the mosaic won't fit./n If you load you own you can 'destroy' the automatic mosaic generator by giving bad number to not fit side/edge. At the and press save button which saved permanently you new sample to folder with others./n 0 is univerzal number anf fit with everyone so be careful./n Shorcuts:/n F1 - help, Ctrl+S -save, Ctrl+Q quit/close, Ctrl+N new sample");
            hw.ShowDialog();
        }
    }
}
