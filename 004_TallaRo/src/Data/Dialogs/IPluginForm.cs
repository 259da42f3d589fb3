/*
 * Contract for a plugin's settings form over a config of type T. It loads and stores settings,
 * moves plugin data and resources in and out, and names files. IPluginConfiguration adds a Verify
 * step.
 */
using System.Collections.Generic;
using WelreVio.Data;

namespace TallaRo.Data.Dialogs
{
    internal interface IPluginConfiguration
    {
        void Verify();
    }

    internal interface IPluginForm<T>
    {
        T Config { get; set; }
        string ConfigPath { get; set; }

        void ApplySettings();
        void StoreSettings();
        void SetPluginData(Garmetra.Data data);
        Garmetra.Data GetPluginData();
        void SetWindowTitle(string text);
        string GenerateNewFileName();
        void SetResources(List<IDataResource> resources);
        List<IDataResource> GetResources();
        T CreateConfig();
        void BeforeShow();
    }
}
