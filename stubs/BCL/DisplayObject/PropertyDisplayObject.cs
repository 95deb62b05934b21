// Stand-in for the maker's BCL.Core.DisplayObject.PropertyDisplayObject: a model value with the text and image a list shows for it.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace BCL.Core.DisplayObject
{
    public class PropertyDisplayObject<T> : INotifyPropertyChanged
    {
        private T modelValue;
        private string displayName;
        private string displayDescription;
        private string imagePath;

        public event PropertyChangedEventHandler PropertyChanged;

        public T ModelValue { get => modelValue; set => SetProperty(ref modelValue, value); }
        public string DisplayName { get => displayName; set => SetProperty(ref displayName, value); }
        public string DisplayDescription { get => displayDescription; set => SetProperty(ref displayDescription, value); }
        public string ImagePath { get => imagePath; set => SetProperty(ref imagePath, value); }

        private void SetProperty<TValue>(ref TValue field, TValue value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<TValue>.Default.Equals(field, value))
            {
                return;
            }
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public static class PropertyDisplayObjectExtensions
    {
        /// <summary>
        /// The display object that holds the given model value, or null.
        /// </summary>
        public static PropertyDisplayObject<T> GetDisplayObject<T>(this IEnumerable<PropertyDisplayObject<T>> collection, T modelValue)
        {
            return collection.FirstOrDefault(item => EqualityComparer<T>.Default.Equals(item.ModelValue, modelValue));
        }
    }
}
