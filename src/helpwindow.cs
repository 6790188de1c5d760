/*
 * Shows a help or about text in a rich text box, one paragraph for each part of the given string.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace MosaicGen
{
    /// <summary>
    /// Interakční logika pro HelpWindow.xaml
    /// </summary>
    public partial class HelpWindow : Window
    {
        private string heplText;
        public HelpWindow()
        {
            InitializeComponent();
        }

        public HelpWindow(string s)
        {
            InitializeComponent();
            // The separator is the literal slash and n, not a newline escape, so "a/nb" gives
            // paragraphs "a" and "b"; StringSplitOptions.None keeps empty parts as empty
            // paragraphs.
            string[] paragraphs = s.Split(new string[] { "/n" }, StringSplitOptions.None);

            Helptext.Document.Blocks.Clear();

            foreach (string st in paragraphs)
            {
                Helptext.Document.Blocks.Add(new Paragraph(new Run(st)));
            }
            heplText = s;
        }

        /// <summary>
        /// Same content as the one-string constructor with the title set to About; the bool is not
        /// read.
        /// </summary>
        public HelpWindow(string s, bool about)
            : this(s)
        {
            this.Title = "About";
        }

        private void MyCommandClose(object sender, ExecutedRoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the text box 135 units shorter than the window.
            Helptext.Height = this.Height - 135;
        }
    }
}
