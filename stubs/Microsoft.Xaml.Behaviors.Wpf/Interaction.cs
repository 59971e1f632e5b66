// Stand-in for the Microsoft.Xaml.Behaviors.Wpf package: triggers and behaviours attached to an element
// in XAML (i:Interaction.Triggers, i:Interaction.Behaviors), the EventTrigger and the CallMethodAction
// that calls a method.
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Animation;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/xaml/behaviors", "Microsoft.Xaml.Behaviors")]

namespace Microsoft.Xaml.Behaviors
{
    public static class Interaction
    {
        public static readonly DependencyProperty TriggersProperty = DependencyProperty.RegisterAttached(
            "ShadowTriggers", typeof(TriggerCollection), typeof(Interaction), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached(
            "ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// The element's triggers; each one added is attached to the element.
        /// </summary>
        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            return GetOrSet(obj, TriggersProperty, () => new TriggerCollection(obj));
        }

        /// <summary>
        /// The element's behaviours (i:Interaction.Behaviors); each one added is attached to the element.
        /// </summary>
        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            return GetOrSet(obj, BehaviorsProperty, () => new BehaviorCollection(obj));
        }

        private static T GetOrSet<T>(DependencyObject obj, DependencyProperty property, Func<T> create)
            where T : class
        {
            if (!(obj.GetValue(property) is T collection))
            {
                collection = create();
                obj.SetValue(property, collection);
            }

            return collection;
        }
    }

    /// <summary>
    /// An element's triggers or behaviours: each item added is attached to the element.
    /// </summary>
    public abstract class AttachableCollection<T> : FreezableCollection<T>
        where T : DependencyObject
    {
        protected AttachableCollection()
        {
        }

        protected AttachableCollection(DependencyObject owner, Action<T, DependencyObject> attach)
        {
            ((INotifyCollectionChanged)this).CollectionChanged += (s, e) =>
            {
                // Only added items are attached here; an item removed or replaced is never
                // detached, while the package's AttachableCollection also detaches the items it
                // loses.
                foreach (var item in e.NewItems?.OfType<T>() ?? Enumerable.Empty<T>())
                {
                    attach(item, owner);
                }
            };
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    public class TriggerCollection : AttachableCollection<EventTrigger>
    {
        public TriggerCollection()
        {
        }

        internal TriggerCollection(DependencyObject owner)
            : base(owner, (trigger, element) => trigger.Attach(element))
        {
        }
    }

    public class BehaviorCollection : AttachableCollection<Behavior>
    {
        public BehaviorCollection()
        {
        }

        internal BehaviorCollection(DependencyObject owner)
            : base(owner, (behavior, element) => behavior.Attach(element))
        {
        }
    }

    /// <summary>
    /// Runs its actions each time the element raises the event named EventName (Loaded if none).
    /// </summary>
    [ContentProperty(nameof(Actions))]
    public class EventTrigger : Animatable
    {
        public string EventName { get; set; } = "Loaded";

        public FreezableCollection<TriggerAction> Actions { get; } = new FreezableCollection<TriggerAction>();

        internal void Attach(DependencyObject element)
        {
            var eventInfo = element.GetType().GetEvent(EventName)
                ?? throw new ArgumentException($"{element.GetType().Name} has no event {EventName}");
            var handler = (Action<object, EventArgs>)((sender, args) =>
            {
                foreach (var action in Actions)
                {
                    action.Invoke(element, args);
                }
            });
            // The handler is added by reflection to the element's own event and is never removed;
            // the package's EventTrigger can also listen on another object (SourceObject or
            // SourceName).
            eventInfo.AddEventHandler(element, Delegate.CreateDelegate(eventInfo.EventHandlerType, handler.Target, handler.Method));
        }

        protected override Freezable CreateInstanceCore()
        {
            return new EventTrigger();
        }
    }

    public abstract class TriggerAction : Animatable
    {
        internal abstract void Invoke(DependencyObject element, EventArgs args);
    }

    /// <summary>
    /// Calls the public method MethodName of TargetObject, or of the element's DataContext when no
    /// target is set; the method takes no parameters, or the sender and the event's arguments.
    /// </summary>
    public class CallMethodAction : TriggerAction
    {
        public static readonly DependencyProperty TargetObjectProperty = DependencyProperty.Register(
            nameof(TargetObject), typeof(object), typeof(CallMethodAction));

        public object TargetObject
        {
            get => GetValue(TargetObjectProperty);
            set => SetValue(TargetObjectProperty, value);
        }

        public string MethodName { get; set; }

        internal override void Invoke(DependencyObject element, EventArgs args)
        {
            // With no TargetObject this stub calls the method on the element's DataContext, unlike
            // the package, which falls back to the element the trigger is attached to.
            var target = TargetObject ?? (element as FrameworkElement)?.DataContext;
            if (target == null || string.IsNullOrEmpty(MethodName))
            {
                return;
            }

            var methods = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == MethodName).ToList();
            var withoutParameters = methods.FirstOrDefault(m => m.GetParameters().Length == 0);
            if (withoutParameters != null)
            {
                withoutParameters.Invoke(target, null);
                return;
            }

            var withEvent = methods.FirstOrDefault(m => m.GetParameters().Length == 2 && m.GetParameters()[1].ParameterType.IsInstanceOfType(args))
                ?? throw new ArgumentException($"{target.GetType().Name} has no method {MethodName}() to call");
            withEvent.Invoke(target, new object[] { element, args });
        }

        protected override Freezable CreateInstanceCore()
        {
            return new CallMethodAction();
        }
    }
}
