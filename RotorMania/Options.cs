/*
 * Keeps game settings as named Option entries and exposes them by key, by position or as an array.
 * Each Option holds a name and an untyped value. Selecting an Option either steps an enum value to
 * the next one, wrapping at the end, or passes the selection on to an IOptionTrigger value.
 * Nothing happens when the option is disabled. GameOptions builds the in-game menu set. For Sound
 * and Music it stores the Option objects returned by MainOptions.Instance, so both menus work on
 * the same instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RotorMania
{
    /// <summary>
    /// Base class for a set of options.
    /// </summary>
    public abstract class Options
    {
        public enum Difficulty
        {
            Easy = 10,
            Med = 20,
            Hard = 30
        }
        public enum Switch
        {
            On,
            Off
        }
        public enum LevelSwitch
        {
            Off = 0,
            VeryLow = 2,
            Low = 4,
            Medium = 6,
            High = 8,
            Max = 10
        }

        /// <summary>
        /// Gets the options count.
        /// </summary>
        public int Count { get { return options.Count; } }

        /// <summary>
        /// Gets the option specified by name.
        /// </summary>
        public Option this[string key] { get { return options[key]; } }

        /// <summary>
        /// Gets the option specified by index.
        /// </summary>
        public Option this[int index] { get { return options.Values.ToArray()[index]; } }

        /// <summary>
        /// Gets the options.
        /// </summary>
        public Option[] Items { get { return options.Values.ToArray(); } }

        /// <summary>
        /// Returns bool indicating whether or not the <see cref="Options"/> contains a specified option.
        /// </summary>
        public bool Contains(string key)
        {
            return options.ContainsKey(key);
        }

        /// <summary>
        /// Keyed by option name and filled by subclass constructors. An unknown key passed to the
        /// string indexer makes the dictionary throw KeyNotFoundException. The int indexer and
        /// Items copy the values into a new array on every call, in the dictionary's enumeration
        /// order.
        /// </summary>
        protected readonly Dictionary<string, Option> options = new Dictionary<string, Option>();
    }

    /// <summary>
    /// Represents a single option.
    /// </summary>
    public sealed class Option
    {
        private readonly string name;
        private object value;
        /// <summary>
        /// The flags are volatile, so a change made on one thread is seen by reads on another
        /// without locking.
        /// </summary>
        private volatile bool enabled = true;
        private volatile bool visible = true;

        public bool Visible { get { return visible; } set { visible = value; } }
        public bool Enabled { get { return enabled; } set { enabled = value; } }
        public string Name { get { return name; } }
        public object Value { get { return value; } set { this.value = value; } }

        public Option(string name)
            : this(name, null)
        {
        }

        public Option(string name, object value)
        {
            this.name = name;
            this.value = value;
        }

        /// <summary>
        /// Selects the option and changes the value if the value is an enum.
        /// </summary>
        public void Select()
        {
            // A disabled option ignores selection entirely and keeps its value.
            if (enabled)
            {
                if (value is Enum)
                {
                    // Finds the current value's position by linear search. For example, with an
                    // array of [On, Off] and a value of On, the loop stops at index 0 and the
                    // value becomes Off. From Off, index 1 is the last position, so the value
                    // wraps back to On.
                    Enum[] array = Util.GetEnumValues(value.GetType());
                    int index = 0;
                    foreach (object i in array)
                    {
                        if (i.Equals(value))
                        {
                            break;
                        }
                        index++;
                    }

                    if (index == array.Length - 1)
                    {
                        value = array.GetValue(0);
                    }
                    else
                    {
                        value = array.GetValue(index + 1);
                    }

                    // The new music level is applied as soon as the Music option changes, rather
                    // than waiting for the menu to close.
                    if (name == "Music")
                    {
                        SoundProxy.SetMusicVolume();
                    }
                }
                else if (value is IOptionTrigger)
                {
                    (value as IOptionTrigger).OnSelect();
                }
            }
        }

        public override string ToString()
        {
            string res = name;

            // Enum-valued options show their current setting, such as "Music:On". Other options
            // show only their name.
            if (value is Enum)
            {
                res = string.Format("{0}:{1}", name, value);
            }

            return res;
        }
    }

    public class GameOptions : Options
    {
        public GameOptions()
        {
            // These entries have null values, so Select leaves them unchanged.
            options["Controls"] = new Option("Controls", null);
            options[ResumeOption] = new Option(ResumeOption, null);
            options["Sound"] = MainOptions.Instance["Sound"];
            options["Music"] = MainOptions.Instance["Music"];
            options[LeaveOption] = new Option(LeaveOption, null);
        }

        /// <summary>
        /// These names are exposed as constants so callers can use the same strings as keys and
        /// compare against them.
        /// </summary>
        public const string ResumeOption = "Resume";
        public const string LeaveOption = "Exit to Main";
    }
}
