/*
 * Stand-in for the MaterialDesignThemes package, which the package registry here does not serve.
 * It declares only what the configurator's MainWindow.xaml uses under the material design xmlns,
 * so that the configurator compiles: the HintAssist.Hint attached property, and a Chip button with
 * IsDeletable, DeleteCommand and DeleteClick. No theme, template or styling comes with it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]

namespace MaterialDesignThemes.Wpf
{
    public static class HintAssist
    {
        public static readonly DependencyProperty HintProperty = DependencyProperty.RegisterAttached(
            "Hint", typeof(object), typeof(HintAssist), new FrameworkPropertyMetadata(null));

        public static object? GetHint(DependencyObject element) => element.GetValue(HintProperty);

        public static void SetHint(DependencyObject element, object? value) => element.SetValue(HintProperty, value);
    }

    public class Chip : Button
    {
        public static readonly DependencyProperty IsDeletableProperty = DependencyProperty.Register(
            nameof(IsDeletable), typeof(bool), typeof(Chip), new PropertyMetadata(false));

        public static readonly DependencyProperty DeleteCommandProperty = DependencyProperty.Register(
            nameof(DeleteCommand), typeof(ICommand), typeof(Chip), new PropertyMetadata(null));

        public static readonly RoutedEvent DeleteClickEvent = EventManager.RegisterRoutedEvent(
            nameof(DeleteClick), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Chip));

        public bool IsDeletable
        {
            get => (bool)GetValue(IsDeletableProperty);
            set => SetValue(IsDeletableProperty, value);
        }

        public ICommand? DeleteCommand
        {
            get => (ICommand?)GetValue(DeleteCommandProperty);
            set => SetValue(DeleteCommandProperty, value);
        }

        public event RoutedEventHandler DeleteClick
        {
            add => AddHandler(DeleteClickEvent, value);
            remove => RemoveHandler(DeleteClickEvent, value);
        }
    }
}
