using System.Collections.Generic;
using System.ComponentModel;

namespace WPFControls
{
    //------------------------------------------------------------------------------------------
    /// <summary>
    /// (RALDARENViewModelBase)  Base class for all RALDAREN Controls View Models.  Provides property 
    /// change event generation.
    /// </summary>
    public abstract class RALDARENViewModelBase : INotifyPropertyChanged
    {
        List<RALDARENViewModelBase> mDependentViewModels = new List<RALDARENViewModelBase>();

        // The event to establish binding between this view model and the XAML property
        public event PropertyChangedEventHandler PropertyChanged;

        protected RALDARENViewModelBase()
        {
        }

        ~RALDARENViewModelBase()
        {
            RemoveDependentViewModels();
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is read once into a local, so a subscriber detaching between the check
            // and the call cannot cause a null call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                PropertyChangedEventArgs ee = new PropertyChangedEventArgs(propertyName);
                handler(this, ee);
            }
        }

        /// <summary>
        /// This model's changes get re-raised by the dependent as its own. Adding the same
        /// dependent twice makes it relay each change twice.
        /// </summary>
        public void AddDependentViewModel(RALDARENViewModelBase other)
        {
            PropertyChanged += other.OnOtherViewModelPropertyChanged;
            mDependentViewModels.Add(other);
        }

        public void RemoveDependentViewModel(RALDARENViewModelBase other)
        {
            PropertyChanged -= other.OnOtherViewModelPropertyChanged;
            mDependentViewModels.Remove(other);
        }

        public virtual void ClearDependentViewModels()
        {
            foreach (var other in mDependentViewModels)
                PropertyChanged -= other.OnOtherViewModelPropertyChanged;
            mDependentViewModels.Clear();
        }

        // Adds a the dependent view models from some other view model into this
        // view model.  This is useful for creating a composite view model.
        public void CopyChildDependentViewModels(RALDARENViewModelBase other)
        {
            // The other model keeps its own links, so each copied dependent relays changes from
            // both models.
            foreach (var otherDependent in other.mDependentViewModels)
             {
                 PropertyChanged += otherDependent.OnOtherViewModelPropertyChanged;
                 mDependentViewModels.Add(otherDependent);
             }
        }

        /// <summary>
        /// Re-raises the same property name with this model as sender, so links must not form a
        /// cycle or relaying never ends.
        /// </summary>
        protected virtual void OnOtherViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged(e.PropertyName);
        }

        void RemoveDependentViewModels()
        {
            foreach (var other in mDependentViewModels)
                PropertyChanged -= other.OnOtherViewModelPropertyChanged;
        }
    }
}
