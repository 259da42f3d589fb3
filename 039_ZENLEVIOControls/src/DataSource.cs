/*
 * Describes one data source. Its type, port name, name and description are fixed at construction,
 * while group, enabled flag, color and connection flag stay settable. Each new source starts
 * enabled and colored aqua.
 */
using System;
using System.Drawing;

namespace ZENLEVIO.Controls {
    public class DataSource {
        public DataSource(Type type, string portName, string name, string description, string group, bool connected) {
            this.Description = description;
            this.Group = group;
            this.SourceType = type;
            this.PortName = portName;
            this.Name = name;
            this.Enabled = true;
            this.IsConnected = connected;
            this.Color = Color.Aqua;
        }

        public string Description {
            get;
        }

        public Type SourceType {
            get;
        }

        public string PortName {
            get;
        }

        public string Name {
            get;
        }

        public string Group {
            get;
            set;
        }

        public bool Enabled {
            get;
            set;
        }

        public Color Color {
            get;
            set;
        }

        public bool IsConnected {
            get;
            set;
        }

        /// <summary>
        /// This nested enum is named Type, so inside this class it hides System.Type. The
        /// constructor's first parameter and SourceType therefore refer to this enum, not to
        /// reflection types.
        /// </summary>
        public enum Type {
            InstanceOutput,
            FormulaOutput,
            MacrofilterInput,
            GlobalParameter,
            HMI,
            External,
            Label,
            Other,
        }
    }
}
