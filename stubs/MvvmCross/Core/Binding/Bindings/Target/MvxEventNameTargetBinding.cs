// Replacement for MvvmCross 5's event target binding (not served): a view event executes the bound command.
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;

namespace MvvmCross.Binding.Bindings.Target
{
    public class MvxEventNameTargetBinding : MvxTargetBinding
    {
        readonly EventInfo eventInfo;
        readonly Delegate handler;
        ICommand command;

        public MvxEventNameTargetBinding(object target, EventInfo eventInfo) : base(target)
        {
            this.eventInfo = eventInfo;
            var parameters = eventInfo.EventHandlerType.GetMethod("Invoke").GetParameters()
                .Select(p => Expression.Parameter(p.ParameterType)).ToArray();
            var call = Expression.Call(Expression.Constant(this), nameof(OnEvent), null);
            handler = Expression.Lambda(eventInfo.EventHandlerType, call, parameters).Compile();
            eventInfo.AddEventHandler(target, handler);
        }

        public override Type TargetType => typeof(ICommand);

        public override void SetValue(object value)
        {
            command = value as ICommand;
        }

        public override void Dispose()
        {
            eventInfo.RemoveEventHandler(Target, handler);
        }

        void OnEvent()
        {
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }
    }
}
