using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Application.Core.Resources;
using Application.Core.Jallanor.Domain.Actions;
using Application.Core.Jallanor.Domain.Events;
using Application.Core.Jallanor.Domain.Rules;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Models;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using MvvmCross.ViewModels;

namespace VALNOTEC.Config.Two.Core.ObservableDevice
{
    /// <summary>
    /// Editable rule list item that is itself an IJallanorRule.
    /// </summary>
    public class SmartHomeRuleObservable : MvxNotifyPropertyChanged, IListItem, IJallanorRule, ICloneable, IEquatable<IJallanorRule>
    {
        private string _name;
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this.SetProperty(ref this._name, value);
                // DisplayName is derived from _name, so bound views need this extra notification.
                this.RaisePropertyChanged(() => DisplayName);
            }
        }

        public string DisplayName
        {
            get
            {
                // A null or empty name shows as the new-rule text, while _name itself is left
                // unchanged.
                if (!string.IsNullOrEmpty(_name))
                {
                    return _name;
                }
                else
                {
                    return Resource.NewRule;
                }
            }
            set
            {
                // Writes the same field as Name, so setting either one changes both.
                this.SetProperty(ref this._name, value);
                this.RaisePropertyChanged(() => Name);
            }
        }

        private IEnumerable<JallanorEvent> _events;
        public IEnumerable<JallanorEvent> Events
        {
            get
            {
                return this._events;
            }
            set
            {
                this.SetProperty(ref this._events, value);
            }
        }

        private IEnumerable<JallanorAction> _actions;
        public IEnumerable<JallanorAction> Actions
        {
            get
            {
                return this._actions;
            }
            set
            {
                this.SetProperty(ref this._actions, value);
            }
        }

        private IEnumerable<SmartHomeActionObservable> _actionsObservable;
        public IEnumerable<SmartHomeActionObservable> ActionsObservable
        {
            get
            {
                return this._actionsObservable;
            }
            set
            {
                this.SetProperty(ref this._actionsObservable, value);
            }
        }

        private IEnumerable<SmartHomeEventObservable> _eventsObservable;
        public IEnumerable<SmartHomeEventObservable> EventsObservable
        {
            get
            {
                return this._eventsObservable;
            }
            set
            {
                this.SetProperty(ref this._eventsObservable, value);
            }
        }

        public string IconResourceName => "CalendarText";

        public SmartHomeRuleObservable()
        {
            this.Name = Resource.NewRule;
            this.Actions = new ObservableCollection<JallanorAction>();
            this.Events = new ObservableCollection<JallanorEvent>();
        }

        public SmartHomeRuleObservable(IJallanorRule rule)
        {
            // Events and Actions share the given rule's sequences; only Clone makes copies.
            this.Name = rule.Name;
            this.Events = rule.Events;
            this.Actions = rule.Actions;
        }

        /// <summary>
        /// Any IJallanorRule is compared by content, not only this type; null and non-rules are unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is IJallanorRule otherRule)
            {
                return Equals(otherRule);
            }
            else
            {
                return false;
            }
        }

        public bool Equals(IJallanorRule other)
        {
            if (other is null)
            {
                return false;
            }

            // Names compare ordinally, so "Lights" and "lights" differ. Plain & evaluates all
            // three checks even after one fails.
            return String.Equals(other.Name, this.Name, StringComparison.Ordinal)
                & !other.Actions.DifferenceWith(this.Actions).Any()
                & !other.Events.DifferenceWith(this.Events).Any();
        }

        /// <summary>
        /// Actions and events are copied through their own Clone. DisplayName is assigned after
        /// Name and overwrites it, so a rule with an empty name clones with the new-rule text as
        /// its Name.
        /// </summary>
        public object Clone()
        {
            SmartHomeRuleObservable ruleObservable = this;

            return new SmartHomeRuleObservable
            {
                Name = ruleObservable.Name.StringClone(),
                DisplayName = ruleObservable.DisplayName.StringClone(),
                Actions = ruleObservable.Actions.Select(e => e.Clone() as JallanorAction).ToList(),
                Events = ruleObservable.Events.Select(e => e.Clone() as JallanorEvent).ToList()
            };
        }
    }
}
