// Replacement for MvvmCross 5's IMvxBindingContextOwner (not served): a view that owns bindings to its data context.
namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxBindingContextOwner
    {
        MvxBindingContext BindingContext { get; set; }
    }
}
