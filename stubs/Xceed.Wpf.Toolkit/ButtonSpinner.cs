// Stand-in for the Xceed WPF toolkit's ButtonSpinner (a third-party library that cannot be had):
// its content beside an up and a down button; a click on either, or the Up or Down key in the
// content, raises Spin with the direction. Only the members the program uses.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public enum SpinDirection
    {
        Increase,
        Decrease
    }

    public class SpinEventArgs : RoutedEventArgs
    {
        public SpinEventArgs(SpinDirection direction)
        {
            Direction = direction;
        }

        public SpinDirection Direction { get; }
    }

    public class ButtonSpinner : ContentControl
    {
        private const string TemplateXaml =
            "<ControlTemplate TargetType='ContentControl' xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>" +
            "<Border BorderBrush='Gray' BorderThickness='1'><DockPanel>" +
            "<UniformGrid DockPanel.Dock='Right' Rows='2' Width='16'>" +
            "<RepeatButton x:Name='PART_IncreaseButton' Content='&#x25B2;' FontSize='6' Padding='0' />" +
            "<RepeatButton x:Name='PART_DecreaseButton' Content='&#x25BC;' FontSize='6' Padding='0' />" +
            "</UniformGrid>" +
            "<ContentPresenter VerticalAlignment='Center' />" +
            "</DockPanel></Border>" +
            "</ControlTemplate>";

        private ButtonBase _increase;
        private ButtonBase _decrease;

        public ButtonSpinner()
        {
            Template = (ControlTemplate)XamlReader.Parse(TemplateXaml);
        }

        /// <summary>
        /// Spin is a plain CLR event here, while the toolkit's is a routed event that ancestors can
        /// also handle.
        /// </summary>
        public event EventHandler<SpinEventArgs> Spin;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (_increase != null)
            {
                _increase.Click -= OnIncrease;
            }
            if (_decrease != null)
            {
                _decrease.Click -= OnDecrease;
            }
            _increase = GetTemplateChild("PART_IncreaseButton") as ButtonBase;
            _decrease = GetTemplateChild("PART_DecreaseButton") as ButtonBase;
            if (_increase != null)
            {
                _increase.Click += OnIncrease;
            }
            if (_decrease != null)
            {
                _decrease.Click += OnDecrease;
            }
        }

        private void OnIncrease(object sender, RoutedEventArgs e)
        {
            OnSpin(SpinDirection.Increase);
        }

        private void OnDecrease(object sender, RoutedEventArgs e)
        {
            OnSpin(SpinDirection.Decrease);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            // Keys and buttons always spin here, because the stub lacks the toolkit's AllowSpin
            // and ValidSpinDirection, which can stop spinning.
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                OnSpin(e.Key == Key.Up ? SpinDirection.Increase : SpinDirection.Decrease);
                e.Handled = true;
            }
        }

        protected virtual void OnSpin(SpinDirection direction)
        {
            Spin?.Invoke(this, new SpinEventArgs(direction));
        }
    }
}
