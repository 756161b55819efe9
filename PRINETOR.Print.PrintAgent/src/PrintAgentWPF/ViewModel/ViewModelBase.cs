/*
 * Base for view models: OnPropertyChanged raises PropertyChanged, using the calling member's name
 * when no name is passed.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace PRINETOR.Print.PrintAgentWPF.ViewModel
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
