/*
 * Builds property rows for the properties control from a type, a value and default data. A state
 * object chooses the path. Generic ports and invalid ports become placeholder rows. All other
 * ports are built by RValue.CreateFromRValue and then given expansion, hidden and connected flags,
 * error coloring, a data source path and a tooltip. Fork ports get a dedicated selector row unless
 * the type's text ends with '*' or '?'.
 */
using System;
using System.Collections.Generic;

namespace ZENLEVIO.Controls {
    public static class PropertiesFactory {
        /// <summary>
        /// Unlike Produce, a generic state throws here instead of yielding an Uninstantiated row.
        /// An invalid state still yields a Zombie row.
        /// </summary>
        public static BaseProperty ProduceFork(PropertiesControl parent, string name, List<string> variants, Garmetra.Type inputType, Garmetra.Struct value, Garmetra.Data defaultData, PropertyState state, string tip = null) {
            if(state.IsGeneric) {
                throw new ArgumentException("Not supported uninstantiated port used.");
            } else if(!state.IsValid) {
                return new PropertyType.Zombie(parent, name, state.IsHidden, state.IsConnected, tip);
            }
            BaseProperty result;
            // If the type's text does not end with '*' or '?', a dedicated ForkSelector row is
            // built. Otherwise the ordinary row from Produce is used and only flagged as a fork
            // selector.
            if(!((inputType.ToString().EndsWith("*"))
                || (inputType.ToString().EndsWith("?")))) {
                result = new PropertyType.ForkSelector(parent, name, inputType, value, defaultData, variants, state.IsHidden, state.IsConnected, tip);
            } else {
                result = Produce(parent, name, inputType, value, defaultData, state, tip);
                result.ForkSelector = true;
            }
            // Only an RValue result can take the data source path, and only when the state is
            // connected and has a non-empty InfoPath.
            if(result is PropertyType.RValue resultValue && state.IsConnected && !String.IsNullOrEmpty(state.InfoPath)) {
                resultValue.DataSource = state.InfoPath;
            }
            return result;
        }

        public static BaseProperty Produce(PropertiesControl parent, string name, Garmetra.Type inputType, Garmetra.Struct value, Garmetra.Data defaultData, PropertyState state, string tip, PropertyType.RowPresenter baseParent = null) {
            if(state.IsGeneric) {
                return new PropertyType.Uninstantiated(
                    parent, name,
                    state.IsHidden,
                    false,
                    tip
                    );
            } else if(!state.IsValid) {
                return new PropertyType.Zombie(parent, name, state.IsHidden, state.IsConnected, tip);
            }

            // Missing default data is derived from the type before the row is built.
            if(defaultData == null) {
                defaultData = PropertyType.RValue.CreateDefaultData(inputType);
            }

            var result = PropertyType.RValue.CreateFromRValue(parent, name, inputType, value, defaultData, baseParent);
            // A row expands automatically only when all three hold: the type has the EXPAND_VALUES
            // setting, the row is expandable, and its value is not nil.
            if(inputType.GetSetting(Garmetra.TypeSettings.EXPAND_VALUES)
            && result.Expandable && !result.IsValueNil()
              ) {
                result.Expanded = true;
            }
            result.ValueHidden = state.IsHidden;
            result.Connected = state.IsConnected;

            // Invalid states already returned above, so here only a connected but broken link gets
            // the invalid brush, which also reaches all children, and the error icon.
            if(!state.IsValid || (state.IsConnected && state.IsConnectionBroken)) {
                result.SetCustomBackColor(parent.InvalidPropertyBrush);
                result.ErrorIconEnabled = true;
            }

            if(state.IsConnected && !String.IsNullOrEmpty(state.InfoPath)) {
                result.DataSource = state.InfoPath;
            }

            // Hideable is only cleared here. A hideable state leaves whatever flag the row already
            // had.
            if(!state.IsHideable) {
                result.SetState(BaseProperty.ItemState.Hideable, false);
            }

            // A null tip keeps the row's own tooltip, but an empty string overwrites it. The
            // overloads below skip empty strings instead.
            if(tip != null) {
                result.Tooltip = tip;
            }
            return result;
        }

        /// <summary>
        /// A lighter overload with no state handling: no placeholder rows, no hidden or connected
        /// flags, and no error coloring.
        /// </summary>
        public static PropertyType.RValue Produce(PropertiesControl parent, String name, Garmetra.Type type, Garmetra.Struct value, Garmetra.Data defaultData = null, string tip = null) {
            if(defaultData == null) {
                defaultData = PropertyType.RValue.CreateDefaultData(type);
            }

            PropertyType.RValue result = PropertyType.RValue.CreateFromRValue(parent, name, type, value, defaultData);
            if(!String.IsNullOrEmpty(tip)) {
                result.Tooltip = tip;
            }
            return result;
        }

        public static PropertyType.RValue ProduceQueue(PropertiesControl parent, String name, Garmetra.Type type, Garmetra.Struct value, Garmetra.Data defaultData, int maxLength, string tip = null) {
            if(defaultData == null) {
                defaultData = PropertyType.RValue.CreateDefaultData(type);
            }

            var result = PropertyType.RValue.CreateFromRValue(parent, name, type, value, defaultData);
            // maxLength applies only when the built row is an Array. Any other row ignores it.
            if(result is PropertyType.Array resultArray) {
                resultArray.MaximalLength = maxLength;
            }
            if(!String.IsNullOrEmpty(tip)) {
                result.Tooltip = tip;
            }
            return result;
        }

        /// <summary>
        /// A plain set of flags filled in by the caller. Produce checks IsGeneric before IsValid,
        /// so a state that is both generic and invalid yields an Uninstantiated row.
        /// </summary>
        public class PropertyState {
            public bool IsValid;
            public bool IsGeneric;
            public bool IsHidden;
            public bool IsConnected;
            public bool IsConnectionBroken;
            public bool IsHideable;
            public string InfoPath;
        }
    }
}
