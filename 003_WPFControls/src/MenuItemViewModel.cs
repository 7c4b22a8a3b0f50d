/*
 * Holds the data that one menu entry binds to: a header, a command with an optional parameter, a
 * tooltip, a check state and a separator flag. Each constructor fills a different set of fields,
 * and the rest keep their defaults. Only Header and IsChecked can change after construction, and
 * both raise change notifications so that a bound menu updates.
 */
using System.Windows.Input;

namespace WPFControls
{
    /// <summary>
    /// One entry of a context or drop-down menu; an entry made with no header is a separator.
    /// </summary>
    public class MenuItemViewModel : RALDARENViewModelBase, IADIMenuItemViewModel
    {
        private string mHeader;
        private ICommand mCommand;
        private object mCommandParameter;
        private string mToolTip;
        private bool mIsCheckable;
        private bool mIsChecked;
        private bool mIsSeparator;

        public MenuItemViewModel()
        {
            // Only the parameterless constructor makes a separator; every other constructor chains
            // to the header-and-command one and leaves IsSeparator false.
            mIsSeparator = true;
        }

        public MenuItemViewModel(string header, ICommand command)
        {
            mHeader = header;
            mCommand = command;
        }

        public MenuItemViewModel(string header, ICommand command, object commandParameter)
            : this(header, command)
        {
            mCommandParameter = commandParameter;
        }

        public MenuItemViewModel(string header, string toolTip, ICommand command)
            : this(header, command)
        {
            mToolTip = toolTip;
        }

        public MenuItemViewModel(string header, ICommand command, bool isCheckable, bool isChecked)
            : this(header, command)
        {
            mIsCheckable = isCheckable;
            mIsChecked = isChecked;
        }

        public string Header
        {
            get { return mHeader; }
            // Header raises its notification on every set, even when the value has not changed.
            set { mHeader = value; OnPropertyChanged("Header"); }
        }

        public ICommand Command
        {
            get { return mCommand; }
        }

        public object CommandParameter
        {
            get { return mCommandParameter; }
        }

        public string ToolTip
        {
            get { return mToolTip; }
        }

        public bool IsCheckable
        {
            get { return mIsCheckable; }
        }

        public bool IsChecked
        {
            get { return mIsChecked; }
            set
            {
                // IsChecked raises its notification only on a real change, so setting the same
                // value twice raises no second event.
                if (mIsChecked != value)
                {
                    mIsChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }

        public bool IsSeparator
        {
            get { return mIsSeparator; }
        }
    }
}
