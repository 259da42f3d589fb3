using System;
using System.Collections.Generic;
using System.Xml;
using WelreVio.Program;

namespace WelreVio.Data
{
    /// <summary>
    /// Represents a view that is able to display data.
    /// </summary>
    public interface IDataView : IDisposable
    {
        /// <summary>
        /// Event that is raised if port is added into data view
        /// </summary>
        event EventHandler<PortModifiedEventArgs> PortAdded;

        /// <summary>
        /// Event that is raised if port is removed from data view
        /// </summary>
        event EventHandler<PortRemovedEventArgs> PortRemoved;

        /// <summary>
        /// Event that is raised when in editor view should be switched to another file
        /// File is opened and view is switched to specific port
        /// </summary>
        event EventHandler<PortEventArgs> PortNavigationRequested;

        /// <summary>
        /// Adds specified port to data view.
        /// </summary>
        /// <param name="port">Port to be added.</param>
        void AddPort(InstancedPort port);

        /// <summary>
        /// Removes specified port from data view.
        /// </summary>
        /// <param name="port">Port to be removed.</param>
        /// <returns>Result of removing port (true - port removed/false - port not removed (isn't in data view))</returns>
        bool RemovePort(InstancedPort port);

        /// <summary>
        /// Updates data of each port displayed in the DataView.
        /// </summary>
        /// <param name="predicate">Specifies for which ports we want to update data
        /// (true - data of ports which match with specified predicate should be updated)/></param>
        /// <returns>Result of updating (true: data updated succesfully / false - error, data not updated)</returns>
        bool UpdateData(Func<InstancedPort, bool> predicate);

        /// <summary>
        /// Updates data of each port displayed in the DataView.
        /// </summary>
        /// <returns>Result of updating (true: data updated succesfully / false - error, data not updated)</returns>
        bool UpdateData();

        /// <summary>
        /// Updates port (indicated by specified port instance) type.
        /// </summary>
        /// <param name="port">Port instance that indicates port which type should be updated.</param>
        void UpdatePortType(InstancedPort port);

        /// <summary>
        /// Update port name (indicated by specified port instance).
        /// </summary>
        /// <param name="port">Port instance that indicates port which name should be updated.</param>
        void UpdatePortName(InstancedPort port);

        /// <summary>
        /// Checks if data view contains port indicated by specified port instance.
        /// </summary>
        /// <param name="port">Port instance that indicates port which update should be checked.</param>
        bool ContainsPort(InstancedPort port);

        /// <summary>
        /// Saves data view state - saves every port location and flags.
        /// </summary>
        /// <param name="node">Xml node into port states will be saved.</param>
        void SaveViewState(XmlElement node);

        /// <summary>
        /// Loads data view state - loads every port location and flags.
        /// </summary>
        /// <param name="node">Xml node from port states will be read.</param>
        void LoadViewState(XmlElement node);

        /// <summary>
        /// Gets flags of port indicated by specified port instance.
        /// </summary>
        /// <param name="port">Port instance that indicates port which flags should be get.</param>
        /// <returns>Port flag</returns>
        PortViewFlags GetPortFlags(InstancedPort port);

        /// <summary>
        /// Sets flags of port indicated by specified port instance using specified value.
        /// </summary>
        /// <param name="port">Port instance that indicates port which flags should be set.</param>
        /// <param name="value">Value of flags that should be set.</param>
        void SetPortFlags(InstancedPort port, PortViewFlags value);

        /// <summary>
        /// Resets state of data view.
        /// </summary>
        void ResetViewState();

        /// <summary>
        /// Removes all ports. Saved states will left.
        /// </summary>
        void Clear();

        /// <summary>
        /// Clear all ports and saved states.
        /// </summary>
        void Reset();

        /// <summary>
        /// Gets enumerator for all ports currently contained in data view.
        /// </summary>
        IEnumerable<InstancedPort> Ports { get; }

        /// <summary>
        /// Gets count of ports currently contained in data view.
        /// </summary>
        int PortCount { get; }

        /// <summary>
        /// Gets the supported level of specified port by the current DataView
        /// </summary>
        /// <param name="port">Port to be checked</param>
        /// <returns>Supported level of specified port</returns>
        PortSupportType GetViewPortSupportLevel(InstancedPort port);

        /// <summary>
        /// Checks whether specified port is supported (can be displayed) by the current DataView
        /// </summary>
        /// <param name="port">Port to be checked</param>
        /// <returns>(True: port type is supported/False: port type isn't supported)</returns>
        bool IsPortSupported(InstancedPort port);

        /// <summary>
        /// Gets or sets execution mode of the data view.
        /// </summary>
        bool ExecutionMode { get; set; }

        /// <summary>
        /// Gets or sets preview quality level.
        /// </summary>
        PreviewQualityLevel Quality { get; set; }

        /// <summary>
        /// Gets a value if a data can be presented.
        /// </summary>
        bool IsEmpty { get; }

        /// <summary>
        /// Gets or sets a value whether to show the viem information (image size, etc.).
        /// </summary>
        bool ShowViewInfo { get; set; }

        /// <summary>
        /// Gets or sets the comment to be displayed while editing a ROI.
        /// </summary>
        string Comment { get; set; }

        /// <summary>
        /// Suspend repainting of the view.
        /// </summary>
        void SuspendPainting();

        /// <summary>
        /// Resume repainting of the view.
        /// </summary>
        /// <param name="invalidate">(True: invalidate the entire view/False: don't invalidate the view)</param>
        void ResumePainting(bool invalidate);

        /// <summary>
        /// Suspend port events.
        /// </summary>
        void SuspendPortEvents();

        /// <summary>
        /// Resume port events.
        /// </summary>
        /// <param name="completeResume">(True: resume port events completely/False: resume port events partially - don't raise pending port events)</param>
        void ResumePortEvents(bool completeResume);

        /// <summary>
        /// Gets a value if has pending port events.
        /// </summary>
        bool HasPendingPortEvents { get; }

        /// <summary>
        /// Suspend layout updates.
        /// </summary>
        void SuspendUpdate();

        /// <summary>
        /// Resume layout updates.
        /// </summary>
        void ResumeUpdate();
    }
}
