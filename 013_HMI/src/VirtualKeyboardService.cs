using System;
using System.Collections.Generic;
using System.Windows.Forms;
using HMI.VirtualKeyboard;
using System.Drawing;

namespace HMI
{
    /// <summary>
    /// Implementation of virtual keyboard service interface.
    /// </summary>
    public class VirtualKeyboardService : IDisposable, IVirtualKeyboardService
    {
        #region private stuff

        /// <summary>
        /// Created by Initialize. Every public member does nothing while this is null.
        /// </summary>
        VirtualKeyboardManager manager;

        Control container;

        Form parentWindow;

        #endregion

        #region IVirtualKeyboardService Members

        /// <summary>
        /// Initializes the virtual keyboard service.
        /// </summary>
        /// <param name="sizeFactor">Specifies the sizing factor for the virtual keyboard.</param>
        /// <param name="hiddenControls">A collection of controls to be hidden when showing the virtual keyboard.</param>
        public void Initialize(int sizeFactor, ICollection<Control> hiddenControls)
        {
            // Only the first call creates the manager. Later calls ignore new sizeFactor and
            // hiddenControls until Dispose.
            if (manager == null)
            {
                manager = new VirtualKeyboardManager(sizeFactor,hiddenControls);
                // A container or parent window set before Initialize was stored and is applied
                // now.
                if (container != null)
                    manager.SubscribeChildControls(container);
                if (parentWindow != null)
                    manager.ParentWindow = parentWindow;
            }
        }

        /// <summary>
        /// Releases an instance of this class.
        /// </summary>
        public void Dispose()
        {
            // After Dispose, Initialize can create a new manager, but the container and parent
            // window must be set again.
            container = null;
            parentWindow = null;
            if (manager != null)
            {
                manager.Dispose();
                manager = null;
            }
        }

        /// <summary>
        /// Gets a <see cref="Boolean"/> value indicating whether the instance is initialized.
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                return manager != null;
            }
        }

        internal VirtualKeyboardManager Manager
        {
            get { return manager; }
        }

        /// <summary>
        /// Gets or sets the <see cref="Control"/> container to be observed by the virtual keyboard manager.
        /// </summary>
        public Control ObservedContainer
        {
            get
            {
                return container;
            }
            set
            {
                // Reference comparison, so assigning the same container again does not
                // resubscribe.
                if (container == value)
                    return;

                // Subscriptions of the previous container are removed first. Assigning null only
                // unsubscribes.
                if (container != null && manager != null)
                    manager.UnsubscribeAll();

                container = value;

                if (container != null && manager != null)
                    manager.SubscribeChildControls(container);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="Form"/> parent window for the virtual keyboard manager.
        /// </summary>
        public Form ParentWindow
        {
            get
            {
                return parentWindow;
            }
            set
            {
                // Stored even without a manager so a later Initialize can apply it.
                parentWindow = value;
                if (manager != null)
                    manager.ParentWindow = value;
            }
        }

        /// <summary>
        /// Gets a <see cref="Boolean"/> value indicating whether the virtual keyboard is currently shown on the screen.
        /// </summary>
        public bool IsShown
        {
            get
            {
                // False before Initialize and after Dispose.
                return manager != null && manager.KeyboardVisible;
            }
        }

        /// <summary>
        /// Shows the virtual keyboard.
        /// </summary>
        /// <param name="type">Initial virtual keyboard type.</param>
        public void Show(VirtualKeyboardType type)
        {
            if (manager != null)
                manager.Show(type);
        }

        /// <summary>
        /// Shows the virtual keyboard for the given <paramref name="control"/>.
        /// </summary>
        /// <param name="control">Control the keyboard will be shown for.</param>
        /// <param name="type">Initial virtual keyboard's type.</param>
        /// <param name="relocate">Specifies whether the keyboard must be relocated depending on the <paramref name="control"/>'s position.</param>
        public void Show(Control control, VirtualKeyboardType type, bool relocate)
        {
            if (manager != null)
                manager.Show(control,type,relocate);
        }

        /// <summary>
        /// Shows the virtual keyboard relative to the given <paramref name="rectangle"/>.
        /// </summary>
        /// <param name="rectangle">Specifies the rectangle the virtual keyboard's position will be calculated relative to.</param>
        /// <param name="type">Initial virtual keyboard type.</param>
        /// <param name="relocate">Specifies whether the keyboard must be relocated depending on the <paramref name="rectangle"/>'s position.</param>
        /// <remarks>The <paramref name="rectangle"/> parameter is expected in screen coordinates.</remarks>
        public void Show(Rectangle rectangle, VirtualKeyboardType type, bool relocate)
        {
            if (manager != null)
                manager.Show(rectangle, type, relocate);
        }

        /// <summary>
        /// Hides the previously shown virtual keyboard.
        /// </summary>
        public void Hide()
        {
            if (manager != null)
                manager.Hide();
        }

        /// <summary>
        /// Suspends the virtual keyboard management (it won't be shown) and hides the virtual keyboard if it is currently shown until it's resume later.
        /// </summary>
        public void Suspend()
        {
            if (manager != null)
                manager.Suspend();
        }

        /// <summary>
        /// Resumes the virtual keyboard management (it may be shown again).
        /// </summary>
        public void Resume()
        {
            if (manager != null)
                manager.Resume();
        }


        #endregion
    }
}
