using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Application.Core.Jallanor.Domain.Events;
using Application.Core.Jallanor.Domain.Events.Types;
using Application.Core.Jallanor.Domain.Events.Types.Zw;

namespace Application.Core.Jallanor.Builder
{
    /// <summary>
    /// Writes the script the panel runs for a sector, one statement per line ("\n"):
    /// <code>
    /// BEGIN
    /// ON "CPX-INPUT_ARM-3"
    /// ON "Smarthome-TEMPERATURE-7" IF ([ev_value] &gt;= 180 AND [ev_value] &lt;= 250)
    /// DO
    ///     ZW SWITCH 5 ON
    ///     LOG "1 done"
    ///     RETURN
    /// END
    /// LOG "No events"
    /// END
    /// </code>
    /// Each ON line matches the current event by "[ev_src]-[ev_name]-[ev_detail]" and, where
    /// given, by its value ([ev_value]) or the time ([time] as HH:mm, [day] as MON..SUN); the DO
    /// block after a group of ON lines runs when any of them matches. A builder made with
    /// isScript false writes a fragment (the actions of a DO block) without BEGIN and END.
    /// </summary>
    public class JallanorBuilder : IJallanorBuilder
    {
        private const string Indent = "    ";
        private const string ValueName = "[ev_value]";

        private readonly bool _isScript;
        private readonly List<string> _lines;

        public JallanorBuilder() : this(true)
        {
        }

        public JallanorBuilder(bool isScript)
        {
            _isScript = isScript;
            _lines = new List<string>();
        }

        /// <summary>
        /// Null events are skipped; with no events left nothing is added, as nothing could run
        /// the actions.
        /// </summary>
        public IJallanorBuilder ReactOnEvents(IEnumerable<JallanorEvent> events, string actions)
        {
            var triggers = events
                .Where(e => e != null)
                .Select(GetTrigger)
                .ToList();

            if (triggers.Count == 0)
                return this;

            _lines.AddRange(triggers);
            AddActionsBlock(actions);

            return this;
        }

        /// <summary>
        /// The scene reacts on its run event, e.g. SCENE-RUN-Evening.
        /// </summary>
        public IJallanorBuilder AddScene(string sceneName, string actions)
        {
            var sceneEvent = new SceneEvent
            {
                SceneName = sceneName,
                Type = SceneEventType.Run
            };

            _lines.Add(GetTrigger(sceneEvent));
            AddActionsBlock(actions);

            return this;
        }

        public string Build(string message)
        {
            var lines = new List<string>();

            if (_isScript)
                lines.Add("BEGIN");

            lines.AddRange(_lines);
            lines.Add("LOG " + Quote(message));

            if (_isScript)
                lines.Add("END");

            return string.Join("\n", lines);
        }

        public void TurnOnWallplug(byte node)
        {
            _lines.Add($"ZW SWITCH {Number(node)} ON");
        }

        public void TurnOffWallplug(byte node)
        {
            _lines.Add($"ZW SWITCH {Number(node)} OFF");
        }

        /// <summary>
        /// Without a level the dimmer is turned on at its last level.
        /// </summary>
        public void TurnOnDimmer(byte node, int? levelPercent)
        {
            if (levelPercent.HasValue)
                _lines.Add($"ZW MULTISWITCH {Number(node)} LEVEL {Number(levelPercent.Value)}");
            else
                _lines.Add($"ZW MULTISWITCH {Number(node)} ON");
        }

        public void TurnOffDimmer(byte node)
        {
            _lines.Add($"ZW MULTISWITCH {Number(node)} OFF");
        }

        /// <summary>
        /// The temperature is in tenths of a degree.
        /// </summary>
        public void SetThermostat(byte node, int temperature)
        {
            _lines.Add($"ZW SETPOINT {Number(node)} {Number(temperature)}");
        }

        private void AddActionsBlock(string actions)
        {
            _lines.Add("DO");

            if (!string.IsNullOrEmpty(actions))
                _lines.AddRange(actions.Split('\n').Select(line => Indent + line));

            _lines.Add(Indent + "RETURN");
            _lines.Add("END");
        }

        private static string GetTrigger(JallanorEvent jallanorEvent)
        {
            var trigger = "ON " + Quote($"{jallanorEvent.Source}-{jallanorEvent.Name}-{jallanorEvent.Detail}");
            var condition = GetCondition(jallanorEvent);

            return condition == null ? trigger : trigger + " IF " + condition;
        }

        /// <summary>
        /// Null when the event matches by source, name and detail alone.
        /// </summary>
        private static string GetCondition(JallanorEvent jallanorEvent)
        {
            switch (jallanorEvent)
            {
                case TimeEvent timeEvent:
                    return GetTimeCondition(timeEvent);
                case MultiswitchEvent multiswitchEvent:
                    return GetMultiswitchCondition(multiswitchEvent);
                case IJallanorRangeEvent rangeEvent:
                    return GetRangeCondition(rangeEvent);
                case IJallanorEqualEvent equalEvent:
                    return $"({ValueName} == {Number(equalEvent.Value)})";
                default:
                    return null;
            }
        }

        private static string GetTimeCondition(TimeEvent timeEvent)
        {
            var condition = "[time] == " + Quote(timeEvent.Time.ToString("HH:mm", CultureInfo.InvariantCulture));

            var days = timeEvent.DaysOfWeek
                .Distinct()
                .OrderBy(d => d)
                .Select(d => d.ToString().Substring(0, 3).ToUpperInvariant())
                .ToList();

            if (days.Count > 0)
                condition += $" AND [day] IN ({string.Join(", ", days)})";

            return $"({condition})";
        }

        /// <summary>
        /// A merged event triggers when either of its two conditions holds.
        /// </summary>
        private static string GetMultiswitchCondition(MultiswitchEvent multiswitchEvent)
        {
            var condition = multiswitchEvent.SwitchMode
                ? $"({ValueName} {(multiswitchEvent.Value == 0 ? "==" : "!=")} 0)"
                : GetRangeCondition(multiswitchEvent);

            if (multiswitchEvent.MergedEvent != null)
                condition += " OR " + GetMultiswitchCondition(multiswitchEvent.MergedEvent);

            return condition;
        }

        private static string GetRangeCondition(IJallanorRangeEvent rangeEvent)
        {
            return $"({ValueName} >= {Number(rangeEvent.LowerValue)} AND {ValueName} <= {Number(rangeEvent.UpperValue)})";
        }

        private static string Number(long value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        private static string Quote(string text)
        {
            return "\"" + (text ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }
    }
}
