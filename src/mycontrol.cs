/*
 * Numeric input control holding a double that two buttons step down and up by one and the text box
 * edits directly. The text is parsed when the box loses focus; bad text turns the box pink, keeps
 * focus there and clears the flag IsValidate reports, and any text change sets that flag again.
 * The background changes colour while the mouse is over the control.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MosaicGen
{
    /// <summary>
    /// Interakční logika pro MyControl.xaml
    /// </summary>
    public partial class MyControl : UserControl
    {
        /// <summary>
        /// Current value; it keeps its last good value while the text is invalid.
        /// </summary>
        private Double number = 0;
        private bool validate = true;
        public MyControl()
        {
            InitializeComponent();
            this.NumericTexbox.Text = number.ToString();
            Canvas.Background = new SolidColorBrush(Color.FromRgb(197, 185, 184));
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            number--;
            SetValue(number);

        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            number++;
            SetValue(number);
        }

        private void NumericTexbox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Dots become the current culture's decimal separator before parsing, so "1.5" is read
            // as one and a half in a comma-decimal culture too.
            NumericTexbox.Text = NumericTexbox.Text.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            // An empty box means 0.
            if (NumericTexbox.Text.Length == 0)
            {
                this.number = 0;
                NumericTexbox.Text = number.ToString();
                return;
            }
            double parsed;
            if (Double.TryParse(NumericTexbox.Text, out parsed))
            {
                number = parsed;
                // Rewriting the text shows the parsed value in the culture's own format.
                NumericTexbox.Text = number.ToString();
            }
            else
            {
                ((TextBox)sender).Background = Brushes.LightPink;
                ((TextBox)sender).Focus();
                validate = false;
            }
        }

        private void NumericTexbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((TextBox)sender).Background = Brushes.White;
            validate = true;
        }

        /// <summary>
        /// Convert.ToInt32 rounds to the nearest integer with halves going to the even one, so 2.5
        /// gives 2 and 3.5 gives 4.
        /// </summary>
        public int GetValue()
        {
            return Convert.ToInt32(number);
        }

        public bool IsValidate()
        {
            return validate;
        }

        /// <summary>
        /// Setting Text raises TextChanged, so this also clears the pink mark and sets validate
        /// again.
        /// </summary>
        public void SetValue(double number)
        {
            this.number = number;
            NumericTexbox.Text = number.ToString();
        }

        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            Canvas.Background = new SolidColorBrush(Color.FromRgb(133, 136, 135));
        }

        private void Canvas_MouseLeave(object sender, MouseEventArgs e)
        {
            // Restores the colour set in the constructor.
            Canvas.Background = new SolidColorBrush(Color.FromRgb(197, 185, 184));
        }
    }
}
