// Replacement for MvvmCross 5's binding context (not served): a data context and the bindings that follow it.
using System.Collections.Generic;

namespace MvvmCross.Binding.BindingContext
{
    public class MvxBindingContext
    {
        readonly List<MvxFullBinding> bindings = new List<MvxFullBinding>();
        object dataContext;

        // Setting it re-evaluates every binding from the new data context.
        public object DataContext
        {
            get { return dataContext; }
            set
            {
                dataContext = value;
                foreach (var binding in bindings)
                {
                    binding.DataContext = value;
                }
            }
        }

        public void Add(MvxFullBinding binding)
        {
            bindings.Add(binding);
            binding.DataContext = dataContext;
        }

        public void ClearAllBindings()
        {
            foreach (var binding in bindings)
            {
                binding.Dispose();
            }
            bindings.Clear();
        }
    }
}
