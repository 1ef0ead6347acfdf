/*
 * Pairs a label (SwitchText) with a switch (SwitchValue), both driven by two bindable properties.
 * Their change callbacks push new values into the child controls. Toggling the switch writes back
 * into Value, which raises ValueToggled and relabels the text as "Yes" or "No".
 */
using System;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.View.Controls
{    
    public partial class SwitchLabelControl : ContentView
    {
        public static BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(ContentView), string.Empty, propertyChanged: HandleTextPropertyChanged);

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set
            {
                if (value != Text)
                {
                    SetValue(TextProperty, value);
                }
            }
        }

        private static void HandleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (SwitchLabelControl)bindable;
            if (control != null)
            {
                control.SwitchText.Text = (string)newValue;
            }
        }

        public static BindableProperty ValueProperty = BindableProperty.Create("Value", typeof(bool), typeof(ContentView), false, BindingMode.TwoWay, propertyChanged: HandleValuePropertyChanged);

        public bool Value
        {
            get => (bool)GetValue(ValueProperty);
            set
            {
                if (Value != value)
                {
                    SetValue(ValueProperty, value);
                    // ValueToggled fires only through this setter, so bindings that call SetValue
                    // directly never raise it.
                    OnValueToggled(new ToggledEventArgs(value));
                }
            }
        }

        private static void HandleValuePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (SwitchLabelControl)bindable;
            if (control != null)
            {
                // Setting IsToggled raises the switch's Toggled event, which routes back into the
                // Value setter, where the equality check stops the loop.
                control.SwitchValue.IsToggled = (bool)newValue;
            }
        }

        public event EventHandler<ToggledEventArgs> ValueToggled;
        protected virtual void OnValueToggled(ToggledEventArgs e)
        {
            ValueToggled?.Invoke(this, e);
        }
        public SwitchLabelControl()
        {
            InitializeComponent();
        }

        private void SwitchValue_Toggled(object sender, ToggledEventArgs e)
        {
            Value = e.Value;
            // Replaces any bound Text after each toggle, for example true gives "Yes".
            SwitchText.Text = Value ? "Yes" : "No";
        }
    }
}
