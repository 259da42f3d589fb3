/*
 * Runtime deserialization for test runs that mirrors variable data into design-time external
 * ports. When a variable name matches an external port known to the controls service, the returned
 * binder also forwards each data value it receives to that port as execution data. Other names
 * fall back to the base binder.
 */
using System.ComponentModel;
using ZENLEVIO.Common;
using HMI.Data;
using HMI.Design.Data;

namespace HMI.Design
{
    public class HMITestDeserialization : HMIRuntimeDeserialization
    {
        private readonly HMIControlsService controlsService;

        public HMITestDeserialization(HMIControlsService controlsService, IContainer componentsContainer, HMIServiceContainer hmiServiceProvider, ProgramAnalyzer programAnalyzer)
            : base(componentsContainer, hmiServiceProvider, programAnalyzer)
        {
            this.controlsService = controlsService;
        }

        protected override VariableBinder GetVariableBinder(string variableName)
        {
            ControlGlobalParameter designExternalPort = controlsService.FindExternalControlPort(variableName);
            if (designExternalPort != null)
                return new VariableBinderWithPreview(variableName, designExternalPort);
            return base.GetVariableBinder(variableName);
        }

        private class VariableBinderWithPreview : VariableBinder
        {
            private readonly ControlGlobalParameter externalPort;

            public VariableBinderWithPreview(string variableName, ControlGlobalParameter externalPort)
                : base(variableName)
            {
                this.externalPort = externalPort;
            }

            /// <summary>
            /// The base runs first so normal binding happens, then the same data goes to the design
            /// port.
            /// </summary>
            protected override void OnSetGarmetraData(Garmetra.Data data)
            {
                base.OnSetGarmetraData(data);
                externalPort.SetExecutionData(data);
            }
        }
    }
}
