/*
 * Edits device-address, pixel-format and parameter-name values by handing them to one of two
 * device-manager forms, one for the Gev type names and one for the Gen type names. SetData keeps
 * the incoming data object, creates the matching manager on first use, seeds it with the current
 * value and sets its mode. ShowDialog shows the manager for the current data. GetData writes that
 * manager's selection back into the same object. SetResources can push an "inAddress" value into a
 * manager that is already picking a pixel format or parameter name, and Dispose releases both
 * managers.
 */
using WelreVio.Data;
using GenicamKit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs
{
    public class PluginGenDevice : IDataDialog, IDisposable
    {
        /// <summary>
        /// Type names this plugin accepts, exposed through DataTypes and IsTypeSupported;
        /// "GenAddress" is handled as a struct and the other five as strings.
        /// </summary>
        static readonly string[] dataTypes;
        /// <summary>
        /// GetData writes into this same instance, so the caller's object is changed in place
        /// rather than copied.
        /// </summary>
        Garmetra.Data currentData;

        /// <summary>
        /// Both managers are created lazily and kept across SetData calls, so a manager's state
        /// carries over to later edits until Dispose.
        /// </summary>
        GigEDeviceManager gevManager;
        GenTLDeviceManager genManager;

        static PluginGenDevice()
        {
            dataTypes = new string[] { "GevAddress", "GevPixelFormat", "GevParameterName", "GenAddress", "GenPixelFormat", "GenParameterName" };
        }
        
        /// <summary>
        /// Repeated SetData calls reuse the existing manager instead of building a new one.
        /// </summary>
        void InitGevManager() { if(gevManager == null) gevManager = new GigEDeviceManager(false); }
        void InitGenManager() { if(genManager == null) genManager = new GenTLDeviceManager(); }

		/// <summary>
		/// Copies the three string fields into a GenTLDeviceAddress; the struct key "DeviceID" maps
		/// to DeviceId, and GetData writes the same three keys back.
		/// </summary>
		GenTLDeviceAddress ReadGenAddress(Garmetra.Struct dataStruct)
		{
			GenTLDeviceAddress genDevice;
            genDevice.VendorName = dataStruct["VendorName"].asString().Value;
            genDevice.TLType = dataStruct["TLType"].asString().Value;
            genDevice.DeviceId = dataStruct["DeviceID"].asString().Value;
            return genDevice;
        }
        
        public void SetData(object obj, string displayName)
        {
            // Objects that are not Garmetra.Data are ignored and leave currentData as it was.
            Garmetra.Data data = obj as Garmetra.Data;
            if(data == null)
                return;
                
            // A type name that matches no branch below still replaces currentData but leaves both
            // managers untouched.
            currentData = data;
            if(data.TypeKind == Garmetra.TypeKind.STRING)
            {
                if(data.TypeName == "GevAddress")
                {
                    InitGevManager();
                    gevManager.CurrentAddress = data.asString().Value;
                    // The mode is set after the value, so the form opens to the selection that
                    // fits this type.
                    gevManager.SetPluginMode(GigEDeviceManager.PluginMode.DeviceSelect);
                }
                else if(data.TypeName == "GevPixelFormat")
                {
                    InitGevManager();
                    gevManager.CurrentPixelFormat = data.asString().Value;
                    gevManager.SetPluginMode(GigEDeviceManager.PluginMode.PixelFormatPick);
                }
                else if(data.TypeName == "GevParameterName")
                {
                    InitGevManager();
                    gevManager.CurrentParameterName = data.asString().Value;
                    gevManager.SetPluginMode(GigEDeviceManager.PluginMode.ParameterNamePick);
                }
                else if(data.TypeName == "GenPixelFormat")
                {
                    InitGenManager();
                    genManager.SelectedPixelFormat = data.asString().Value;
                    genManager.SetSelectionMode(GenTLDeviceManager.BrowserMode.SelectPixelFormat);
                }
                else if(data.TypeName == "GenParameterName")
                {
                    InitGenManager();
                    genManager.SelectedParameterName = data.asString().Value;
                    genManager.SetSelectionMode(GenTLDeviceManager.BrowserMode.SelectParameterName);
                }
            }
            else if(data.TypeKind == Garmetra.TypeKind.STRUCT)
            {
                if(data.TypeName == "GenAddress")
                {
                    InitGenManager();
                    genManager.SelectedDevice = ReadGenAddress(data.asStruct());
                    genManager.SetSelectionMode(GenTLDeviceManager.BrowserMode.SelectDevice);
                }
            }
        }
        
        Form MyDialog
        {
            // Both managers may exist if this instance edited both families of types, so the
            // manager matching the current data's type family is chosen when it exists.
            get
            {
                // For example, "GenPixelFormat" with both managers present returns genManager,
                // while "GevAddress" falls through to gevManager; a null TypeName is treated as
                // empty and falls through.
                if(currentData != null && genManager != null && (currentData.TypeName ?? "").StartsWith("Gen", StringComparison.Ordinal))
                    return genManager;
                // When the Gen check fails, gevManager is preferred, and the result is null when
                // neither manager exists.
                return gevManager != null ? gevManager : genManager;
            }
        }
        
        DialogResult IDataDialog.ShowDialog(Control owner)
        {
            // Cancel is returned when no manager was ever created, for example when SetData only
            // saw an unsupported type.
            if(MyDialog == null)
                return DialogResult.Cancel;
            else
                return MyDialog.ShowDialog(owner);
        }
        
        object IDataDialog.GetData()
        {
            // SetData never received an Garmetra.Data, so there is nothing to write back.
            if(currentData == null)
                return null;
            
            // A value is written back only when the manager for that type family exists; otherwise
            // currentData is returned unchanged.
            if(currentData.TypeKind == Garmetra.TypeKind.STRING)
            {
                if(currentData.TypeName == "GevAddress" && gevManager != null)
                    currentData.asString().Value = gevManager.CurrentAddress;
                else if(currentData.TypeName == "GevPixelFormat" && gevManager != null)
                    currentData.asString().Value = gevManager.CurrentPixelFormat;
                else if(currentData.TypeName == "GevParameterName" && gevManager != null)
                    currentData.asString().Value = gevManager.CurrentParameterName;
                else if(currentData.TypeName == "GenPixelFormat" && genManager != null)
                    currentData.asString().Value = genManager.SelectedPixelFormat;
                else if(currentData.TypeName == "GenParameterName" && genManager != null)
                    currentData.asString().Value = genManager.SelectedParameterName;
            }
            else if(currentData.TypeKind == Garmetra.TypeKind.STRUCT)
            {
                if(currentData.TypeName == "GenAddress" && genManager != null)
                {
                    Garmetra.Struct genAddress = currentData.asStruct();
                    genAddress["VendorName"].asString().Value = genManager.SelectedDevice.VendorName;
                    genAddress["TLType"].asString().Value = genManager.SelectedDevice.TLType;
                    genAddress["DeviceID"].asString().Value = genManager.SelectedDevice.DeviceId;
                }
            }
            return currentData;
        }
        
        /// <summary>
        /// Assignments are discarded and null is always returned, so no editor state is kept
        /// between sessions.
        /// </summary>
        public IEditorState State
        {
            set {}
            get { return null; }
        }
        
        string[] IDataDialog.DataTypes
        {
            get { return dataTypes; }
        }

		/// <summary>
		/// Only DisplayDataResource entries named "inAddress" with non-nil data take part, and the
		/// address is applied only while the matching manager is choosing a pixel format or
		/// parameter name.
		/// </summary>
		void IDataDialog.SetResources(List<IDataResource> resources)
		{
			foreach(IDataResource resource in resources)
			{
				DisplayDataResource displayDataResource = resource as DisplayDataResource;

				if(displayDataResource != null && displayDataResource.Identifier == "inAddress" && displayDataResource.DisplayData != null && !displayDataResource.DisplayData.IsNil)
				{
					Garmetra.Data sourceData = displayDataResource.DisplayData;

					if(sourceData.TypeKind == Garmetra.TypeKind.STRING && sourceData.TypeName == "GevAddress" && gevManager != null && (gevManager.Mode == GigEDeviceManager.PluginMode.PixelFormatPick || gevManager.Mode == GigEDeviceManager.PluginMode.ParameterNamePick))
					{
						string address = sourceData.asString().Value;

						// A blank Gev address skips this resource so that a later one can still
						// supply the address.
						if(string.IsNullOrWhiteSpace(address))
							continue;

						gevManager.CurrentAddress = address;
						// The first usable Gev address ends the scan, so later resources are
						// ignored.
						return;
					}
					else if(sourceData.TypeKind == Garmetra.TypeKind.STRUCT && sourceData.TypeName == "GenAddress" && genManager != null && (genManager.Mode == GenTLDeviceManager.BrowserMode.SelectPixelFormat || genManager.Mode == GenTLDeviceManager.BrowserMode.SelectParameterName))
					{
						GenTLDeviceAddress address = this.ReadGenAddress(sourceData.asStruct());

						// A Gen address is taken only when all three fields are non-blank; the
						// loop continues, so a later valid one overwrites it.
						if(!string.IsNullOrWhiteSpace(address.DeviceId) && !string.IsNullOrWhiteSpace(address.TLType) && !string.IsNullOrWhiteSpace(address.VendorName))
							genManager.SelectedDevice = address;
					}
				}
			}
		}

		public List<IDataResource> GetResources()
		{
			// This plugin exposes no resources of its own.
			return null;
		}
        
        /// <summary>
        /// Each manager is set to null after disposal, so a second Dispose does nothing and a later
        /// SetData builds a fresh manager.
        /// </summary>
        public void Dispose()
        {
            if(gevManager != null)
            {
                gevManager.Dispose();
                gevManager = null;
            }
            if(genManager != null)
            {
                genManager.Dispose();
                genManager = null;
            }
        }
        
        public static bool IsTypeSupported(string typeName)
        {
            // The match is exact and case-sensitive, so "gevaddress" or null yields false.
            return dataTypes.Contains(typeName);
        }
	}
}
