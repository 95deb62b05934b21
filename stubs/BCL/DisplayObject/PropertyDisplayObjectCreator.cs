// Stand-in for the maker's BCL.Core.DisplayObject.PropertyDisplayObjectCreator: builds display objects for model values.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BCL.Core.DisplayObject
{
    public abstract class PropertyDisplayObjectCreator<T>
    {
        public ObservableCollection<PropertyDisplayObject<T>> CreatePropertyObservableCollection(IEnumerable<T> modelValues)
        {
            return new ObservableCollection<PropertyDisplayObject<T>>(modelValues.Select(CreateDisplayObject));
        }

        protected abstract string GetDisplayName(T modelValue);

        protected virtual string GetDisplayDescription(T modelValue)
        {
            return string.Empty;
        }

        protected virtual string GetImagePath(T modelValue)
        {
            return string.Empty;
        }

        protected TValue Cast<TValue>(T modelValue)
        {
            return (TValue)(object)modelValue;
        }

        private PropertyDisplayObject<T> CreateDisplayObject(T modelValue)
        {
            return new PropertyDisplayObject<T>
            {
                ModelValue = modelValue,
                DisplayName = GetDisplayName(modelValue),
                DisplayDescription = GetDisplayDescription(modelValue),
                ImagePath = GetImagePath(modelValue)
            };
        }
    }
}
