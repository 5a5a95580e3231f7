using System;
using Xamarin.Forms;

namespace App_ElleVel.Behaviors
{
    /// <summary>
    /// Behavior that keeps the object it is attached to and shares that object's BindingContext,
    /// so its own bindable properties can be bound in XAML.
    /// </summary>
    public class BehaviorBase<T> : Behavior<T> where T : BindableObject
    {
        public T AssociatedObject { get; private set; }

        protected override void OnAttachedTo(T bindable)
        {
            base.OnAttachedTo(bindable);
            // Set before the binding context, so property changes raised by the bindings find it.
            AssociatedObject = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnAssociatedBindingContextChanged;
        }

        protected override void OnDetachingFrom(T bindable)
        {
            bindable.BindingContextChanged -= OnAssociatedBindingContextChanged;
            base.OnDetachingFrom(bindable);
            AssociatedObject = null;
        }

        void OnAssociatedBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = AssociatedObject.BindingContext;
        }
    }
}
