/*
 * Click handlers that pass to the MainViewModel in DataContext; Register gets the text of the two
 * password boxes.
 */
using System.Windows;
using PRINETOR.Print.PrintAgentWPF.ViewModel;

namespace PRINETOR.Print.PrintAgentWPF
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Throws an invalid cast when DataContext holds another type.
        /// </summary>
        private MainViewModel ViewModel => (MainViewModel)DataContext;

        private void Register_Click(object sender, RoutedEventArgs e) => ViewModel.Register(Password.Password, Passphrase.Password);

        private void Reconnect_Click(object sender, RoutedEventArgs e) => ViewModel.Site.Reconnect();

        private void Exit_Click(object sender, RoutedEventArgs e) => ViewModel.Exit();
    }
}
