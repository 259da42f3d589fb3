/*
 * Builds a ModelDetailsData listing for a trained model by combining an XML service response with
 * a local TrainingConfig. Parse reads general information and training statistics from a deep
 * clone of the response into stored values, and fills current values from the local config's
 * property facade via reflection. It then works through the Configuration node: helpers turn
 * special children into friendly items and remove those children, and a final catch-all pass lists
 * whatever children remain. The service's network type picks a config that decides, together with
 * Whitelist, which stored values survive. Items with neither a current nor a stored value are
 * dropped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

using TallaRo.Data.Dialogs.DeepLearning.Config;

using Common;

namespace TallaRo.Data.Dialogs.DeepLearning {

    internal static class ServiceDetailsParser
    {
        #region  Static
        /// <summary>
        /// Internal names whose stored values are kept even when the received config's facade has
        /// no property of that name. They cover general information, statistics and version
        /// entries, in both the display and the internal spelling.
        /// </summary>
        private static readonly string[] Whitelist =
        { "Model path", "Model file size", "Training finished time", "Validation error (logarithmic)", "Iteration Count", "Training duration", "ShearAngleVertical", "ShearAngleHorizontal", "Classes", "ImageWidth", "ImageHeight", "Service version", "Validation accuracy", "modelPath", "modelsize", "finishTime", "errorType", "serviceVersion" };

        /// <summary>
        /// Maps the service's network type text to an empty config of the matching kind, setting
        /// network type, approach or density where a name implies one. Null or an unknown name
        /// matches no case and returns null, which makes Parse fall back to whitelist-only
        /// filtering.
        /// </summary>
        private static TrainingConfig CreateConfigFromNetworkType (string network)
        {
            TrainingConfig result = default;
            switch (network)
            {
                case "supervised_global":
                case "SegmentInstances":
                    result = new ClassificationTrainingConfig ();
                    break;
                case "instance_segmentation":
                    result = new InstanceSegmentationTrainingConfig ();
                    break;

                case "DetectFeatures":
                    result = new SupervisedTrainingConfig();
                    break;

                case "DetectFeatures2":
                    result = new SupervisedTrainingConfig() { NetworkType = SupervisedTrainingNetworkType.DetectFeatures2 };
                    break;

                case "Global":
                    result = new Unsupervised2TrainingConfig { NetworkType = UnsupervisedNetwork.Global };
                    break;
                case "DetectAnomalies1LocalLow":
                    result = new Unsupervised2TrainingConfig { NetworkType = UnsupervisedNetwork.Local, Density = LocalNetworkDensity.Low };
                    break;
                case "DetectAnomalies1LocalMedium":
                    result = new Unsupervised2TrainingConfig { NetworkType = UnsupervisedNetwork.Local, Density = LocalNetworkDensity.Medium };
                    break;
                case "DetectAnomalies1LocalHigh":
                    result = new Unsupervised2TrainingConfig { NetworkType = UnsupervisedNetwork.Local, Density = LocalNetworkDensity.High };
                    break;
                case "DetectAnomalies4":
                    result = new Unsupervised2TrainingConfig { NetworkType = UnsupervisedNetwork.Local, NetworkApproach = LocalNetworkApproach.Denoising };
                    break;
                case "DetectAnomalies7":
                    result = new Unsupervised2TrainingConfig { NetworkType2 = Unsupervised2NetworkType.GoldenTemplate };
                    break;
                case "DetectAnomalies2":
                    result = new Unsupervised2TrainingConfig { NetworkType2 = Unsupervised2NetworkType.SingleClass };
                    break;
                case "DetectAnomalies3":
                    result = new Unsupervised2TrainingConfig { NetworkType = UnsupervisedNetwork.Local, NetworkApproach = LocalNetworkApproach.Featurewise };
                    break;

                case "ClassifyObject":
                    result = new ClassificationTrainingConfig ();
                    break;

                case "LocatePoints":
                    result = new PointLocalizationTrainingConfig ();
                    break;
                
                case "LocateRectangles":
                    result = new RectangleLocalizationTrainingConfig ();
                    break;
            }

            return result;
        }

        #endregion


        /// <summary>
        /// Tries to parse service reponse into model details data. If parsing fails for the whole message,
        /// data will include as much as it could have parsed and the rest missing. For service-sourced data
        /// <paramref name="model"/> is used to determine boundaries of which parameters are applicable to this model.
        /// </summary>
        /// <exception cref="ArgumentNullException">When <paramref name="serviceResponse"/> is null</exception>
        /// <exception cref="ArgumentNullException">When <paramref name="model"/> is null</exception>
        /// <returns><see cref="ModelDetailsData"/> containing all data parsed from server response that is whitelisted</returns>
        public static ModelDetailsData Parse (XmlDocument serviceResponse, TrainingConfig model)
        {
            var data = new ModelDetailsData ();
            // Only a root Information element with at least one child counts as a usable response;
            // without one, only the local-model pass below runs.
            bool hasInformation = serviceResponse != null && serviceResponse["Information"] != null &&
                        serviceResponse["Information"].HasChildNodes;

            // We cloned to keep object model clean after iteration outside of parsing
            var response = (XmlNode)null;
            var configurationNode = (XmlNode)null;
            var receivedConfig = (TrainingConfig)null;

            if (hasInformation)
            {
                // The response is cloned deep because children are removed from the configuration
                // node below, and the caller's document must stay unchanged.
                response = serviceResponse.CloneNode(true);

                configurationNode = response.SelectSingleNode("/Information/Model/Configuration");

                var networkTypeNode = response.SelectSingleNode("/Information/Model/Configuration/NetworkType");
                receivedConfig = CreateConfigFromNetworkType(networkTypeNode?.InnerText);

                var modelPath = response.GetNodeValue_OrNull("/Information/Model/Path");
                data.Add("General Information", "Model path", "modelPath", modelPath);

                response.GetNodeValue("/Information/Model/FileSize", out int modelFileSize);
                // Integer division truncates, so 5,500,000 bytes reads as "5 MB (5500000 bytes)".
                data.Add("General Information", "Model file size", "modelsize", $"{modelFileSize / 1024 / 1024} MB ({modelFileSize} bytes)");

                response.GetNodeValue("/Information/Model/TimeModificationFile", out string modificationTime);
                // The modification time is seconds since the Unix epoch in UTC. It is added to
                // 1970-01-01 and then shown in local time.
                var linuxTime = double.Parse(modificationTime, CultureInfo.InvariantCulture);
                var modificationDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                modificationDateTime = modificationDateTime.AddSeconds(linuxTime);

                var startTime = modificationDateTime.ToLocalTime();
                data.Add("Training Statistics", "Training finished time", "finishTime", startTime.ToString(CultureInfo.CurrentCulture));

                var assessments = new List<float>();
                foreach (var validationPointer
                    in response.SelectNodes("/Information/Model/ValidationHistory/Validation/text()"))
                {
                    // Each Validation text node is one validation score, parsed with the invariant
                    // culture so a dot decimal separator always works.
                    assessments.Add(float.Parse(((XmlNode)validationPointer).Value, CultureInfo.InvariantCulture));
                }

                if (assessments.Any() && model != null)
                {
                    // The best score over the whole history is shown: the maximum when a higher
                    // score is better, otherwise the minimum.
                    var assessment = model.HigherScoreIsBetter ? assessments.Max() : assessments.Min();

                    var prettyErrorType = "";
                    // Error scores use three decimals, for example 0.1234 becomes "0.123";
                    // accuracy switches to one decimal with a percent sign.
                    var formatingString = "F3";
                    var errorTypeSuffix = "";
                    assessment = (model.InternalScoreToUserFriendlyScore(assessment)).Value;
                    switch (model.ScoreType)
                    {
                        case ScoreType.Accuracy:
                            prettyErrorType = "Validation accuracy";
                            errorTypeSuffix = "%";
                            formatingString = "F1";
                            break;
                        case ScoreType.Error:
                            prettyErrorType = "Validation error";
                            break;
                        case ScoreType.LogError:
                            prettyErrorType = "Validation error (logarithmic)";
                            break;
                    }
                    data.Add("Training Statistics", prettyErrorType, "errorType", $"{assessment.ToString(formatingString)}{errorTypeSuffix}");

                    // The iteration count is the number of validation entries. Epochs is then
                    // removed from the configuration so the catch-all pass doesn't list it again.
                    var iterationCountItem = data.NewOrExistingItem("Training Statistics", "Iteration Count");
                    iterationCountItem.StoredValue = assessments.Count.ToString();
                    configurationNode.RemoveChildIfExists("Epochs");
                }

                var trainDuration = response.GetNodeValue_OrNull("/Information/Model/TrainingDuration");
                if (trainDuration != null)
                {
                    var time = float.Parse(trainDuration, CultureInfo.InvariantCulture);
                    // The duration is in seconds, and 1e7 ticks make a second. Whole hours are not
                    // wrapped at a day, so 90,000 seconds reads "25:00:00" and 3,725 seconds reads
                    // "01:02:05".
                    var t = new TimeSpan((long)(time * 1e+7));

                    data.NewOrExistingItem("Training Statistics", "Training duration").StoredValue = $"{(int)Math.Floor(t.TotalHours):D2}:{t.Minutes:D2}:{t.Seconds:D2}";
                }
            }

            if (model != null)
            {
                // The local model's facade supplies the current values; each public property
                // becomes one row.
                var facade = (CommonTrainingFacade)model.GetPropertiesFacade();
                var properties = facade.GetType().GetProperties();
                foreach (var prop in properties)
                {
                    // The category falls back to "Other Parameters" and the display name to the
                    // property name when no attribute is present.
                    var category = prop.GetCustomAttributes(false).OfType<PropertyCategory>().FirstOrDefault()?.Title ?? "Other Parameters";
                    var displayName = prop.GetCustomAttributes(false).OfType<System.ComponentModel.DisplayNameAttribute>().FirstOrDefault()?.DisplayName ?? prop.Name;

                    // Read-only facade properties and CustomParameters are not listed.
                    if (!facade.IsPropertyReadonly(prop.Name) && prop.Name != "CustomParameters")
                    {
                        var di = data.NewOrExistingItem(category, displayName);

                        switch (prop.Name)
                        {
                            // The two shear properties are renamed to the service's spelling, so
                            // they line up with the XML-sourced items and the whitelist.
                            case "ShearVerticalAngle":
                                di.InternalName = "ShearAngleVertical";
                                break;

                            case "ShearHorizontalAngle":
                                di.InternalName = "ShearAngleHorizontal";
                                break;

                            default:
                                di.InternalName = prop.Name;
                                break;
                        }

                        // A property with a null value is shown as "(auto)".
                        di.CurrentValue = prop.GetValue(facade, null)?.ToString() ?? "(auto)";
                    }

                }

                // Unsupervised configs have no class list to show.
                if (!(model is UnsupervisedTrainingConfig))
                {
                    var classesString = string.Join(", ", model.Classes.Select(i => i.Name));
                    data.NewOrExistingItem("Other Parameters", "Classes").CurrentValue = classesString;
                }

                data.NewOrExistingItem("Other Parameters", "Image width").InternalName = "ImageWidth";
                data.NewOrExistingItem("Other Parameters", "Image width").CurrentValue = model.ImageWidth.ToString();

                data.NewOrExistingItem("Other Parameters", "Image height").InternalName = "ImageHeight";
                data.NewOrExistingItem("Other Parameters", "Image height").CurrentValue = model.ImageHeight.ToString();
            }

            if (hasInformation)
            {
                var major = response?.GetNodeValue_OrNull("/Information/Model/Configuration/Version/Major");
                var minor = response?.GetNodeValue_OrNull("/Information/Model/Configuration/Version/Minor");
                var branch = response?.GetNodeValue_OrNull("/Information/Model/Configuration/Version/Branch");
                var revision = response?.GetNodeValue_OrNull("/Information/Model/Configuration/Version/Revision");
                var platform = response?.GetNodeValue_OrNull("/Information/Model/Configuration/Version/Platform");

                // The version pieces are joined as branch-major.minor b revision _platform, for
                // example "main-2.5b10_x64". Missing pieces leave empty gaps between the
                // separators.
                data.Add("General Information", "Service version", "serviceVersion", $"{branch}-{major}.{minor}b{revision}_{platform}");

                // Each child consumed here is removed from the clone so the catch-all pass at the
                // end does not show it a second time.
                configurationNode.RemoveChildIfExists("Version");

                // These remaps must run before the catch-all pass, because they remove the raw
                // children they replace.
                RemapDenosing2WithDenosing(data, configurationNode);
                RemapOriginalSize(configurationNode, data);

                // The pre-processing, post-processing and augmentation children go into their own
                // groups before their parent nodes are removed.
                ParseModelDetailsNode(response, data, "Pre-Processing", "/Information/Model/Configuration/Preprocessing/*");
                configurationNode.RemoveChildIfExists("Preprocessing");

                ParseModelDetailsNode(response, data, "Post-Processing", "/Information/Model/Configuration/PostProcessing/*");
                configurationNode.RemoveChildIfExists("PostProcessing");

                ParseModelDetailsNode(response, data, "Augmentations", "/Information/Model/Configuration/Augmentations/*");
                configurationNode.RemoveChildIfExists("Augmentations");

                // These children are not shown as model parameters, so they are removed before the
                // catch-all pass.
                configurationNode.RemoveChildIfExists("CustomParameters");
                configurationNode.RemoveChildIfExists("ResumeTraining");
                configurationNode.RemoveChildIfExists("Url");
                configurationNode.RemoveChildIfExists("ModelsDir");
                configurationNode.RemoveChildIfExists("ModelName");
                configurationNode.RemoveChildIfExists("BatchSize");
                configurationNode.RemoveChildIfExists("DefaultData");

                // Class names from the service become the stored side of the same Classes row that
                // holds the local model's class names. An empty list leaves the row untouched.
                var classesString = string.Join(", ", response.SelectNodes("/Information/Model/Configuration/Classes/Class/Name").OfType<XmlNode>().Select(i => i.InnerText));
                if (!string.IsNullOrWhiteSpace(classesString))
                {
                    data.NewOrExistingItem("Other Parameters", "Classes").StoredValue = classesString;
                }
                configurationNode.RemoveChildIfExists("Classes");

                configurationNode.RemoveChildIfExists ("NetworkType");

                TranslateDenisty(configurationNode, data);

                // When differing image sizes are allowed, width and height are dropped from both
                // the listing and the XML, so neither side shows them.
                if (model.DifferentImageSizesAllowed)
                {
                    data.Items.RemoveAll(i => i.InternalName == "ImageWidth" || i.InternalName == "ImageHeight");
                    configurationNode.RemoveChildIfExists("ImageWidth");
                    configurationNode.RemoveChildIfExists("ImageHeight");
                }
                
                // Catch-all pass: every configuration child still present becomes an "Other
                // Parameters" row named after its element.
                ParseModelDetailsNode(response, data, "Other Parameters", "/Information/Model/Configuration/*");

                // Clear parmeters that were not set during training
                if (receivedConfig != null)
                {
                    // Stored values for parameters that the received network type doesn't use are
                    // blanked; the query runs when the loop iterates it.
                    var nonApplicableItems = data.Items.Where(i => !receivedConfig.IsParameterApplicable(i.InternalName));

                    foreach (var di in nonApplicableItems)
                        di.StoredValue = "";

                    // The property names of the received config's facade, used with the whitelist
                    // to decide which stored values survive.
                    var knownProperties = receivedConfig.GetPropertiesFacade().GetType().GetProperties().Select(p => p.Name).ToList();


                    // These remaps run after the applicability clearing, so the values they write
                    // are not blanked by that step.
                    RemapDa2(data, receivedConfig);
                    RemapDa7(data, configurationNode, receivedConfig);

                    // Leave only parameters avaialbe for training plus whitelisted
                    foreach (var item in data.Items)
                    {
                        if (!Whitelist.Contains(item.InternalName) && !knownProperties.Contains(item.InternalName))
                        {
                            item.StoredValue = "";
                        }
                    }

                    // A network type row is added only when no row already carries the NetworkType
                    // internal name, and only if the received config has such a property.
                    if (data.Items.All(i => i.InternalName != "NetworkType"))
                    {
                        var prop = receivedConfig.GetType().GetProperty("NetworkType");

                        if (prop != null)
                        {
                            data.NewOrExistingItem("Other Parameters", "Network Type").StoredValue = prop.GetValue(receivedConfig).ToString();
                        }
                    }

                    // The approach row is added only where the received config treats
                    // NetworkApproach as applicable.
                    if (receivedConfig.IsParameterApplicable("NetworkApproach"))
                    {
                        var prop = receivedConfig.GetType().GetProperty("NetworkApproach");
                        
                        if (prop != null)
                        {
                            data.NewOrExistingItem("Other Parameters", "Approach").StoredValue = prop.GetValue(receivedConfig).ToString();
                        }
                    }
                }
                else
                {
                    // Without a recognized network type, only whitelisted stored values are kept.
                    foreach (var item in data.Items)
                    {
                        if (!Whitelist.Contains(item.InternalName))
                        {
                            item.StoredValue = "";
                        }
                    }
                }
            }

            // Clear model parameters that aren't allowed for the user
            var nonAllowedItems = data.Items.Where(i => !model.IsParameterApplicable(i.InternalName));
            foreach (var di in nonAllowedItems)
                di.CurrentValue = "";


            // Clean out empty data. Rest can be included
            data.Items.RemoveAll(i => string.IsNullOrWhiteSpace(i.CurrentValue) && string.IsNullOrWhiteSpace(i.StoredValue));

            return data;

        }

        /// <summary>
        /// The service reports "Denoising2" where the listing shows "Denoising". The raw child is
        /// removed so it isn't listed under its raw value.
        /// </summary>
        private static void RemapDenosing2WithDenosing(ModelDetailsData data, XmlNode configurationNode)
        {
            if (configurationNode["NetworkApproach"]?.InnerText == "Denoising2")
            {
                configurationNode.RemoveChildIfExists("NetworkApproach");
                data.NewOrExistingItem("Other Parameters", "NetworkApproach").StoredValue = "Denoising";
            }
        }

        /// <summary>
        /// Applies only to golden template configs. NonLocality and FeatureVectorLength must both
        /// be present as integer text. They are turned into MaxTranslation and ModelComplexity by
        /// setting them on the received config itself, and those values are then listed.
        /// </summary>
        private static void RemapDa7(ModelDetailsData data, XmlNode configurationNode, TrainingConfig receivedConfig)
        {
            if (!(receivedConfig is Unsupervised2TrainingConfig cfg) || cfg.NetworkType2 != Unsupervised2NetworkType.GoldenTemplate) return;

            configurationNode.RemoveChildIfExists("NetworkApproach");
            var nonLocality = int.Parse(configurationNode["NonLocality"].InnerText);
            var featureVectorLength = int.Parse(configurationNode["FeatureVectorLength"].InnerText);

            cfg.ModelComplexityFromFeatureVectorLength(featureVectorLength);
            cfg.MaxTranslationFromNonLocality(nonLocality);

            data.NewOrExistingItem("Other Parameters", "MaxTranslation")
                .StoredValue = cfg.MaxTranslation.ToString();
            data.NewOrExistingItem("Other Parameters", "ModelComplexity")
                .StoredValue = cfg.ModelComplexity.ToString();
        }

        /// <summary>
        /// For any second-generation unsupervised config, the NetworkType row shows the config's
        /// NetworkType2 value.
        /// </summary>
        private static void RemapDa2(ModelDetailsData data, TrainingConfig receivedConfig)
        {
            if (!(receivedConfig is Unsupervised2TrainingConfig cfg)) return;

            data.NewOrExistingItem("Other Parameters", "NetworkType")
                .StoredValue = cfg.NetworkType2.ToString();
        }

        /// <summary>
        /// When an Original child is present, its text is shown as Feature Size. FeatureSize and
        /// PatchSize are removed too, so the catch-all pass does not list the raw size children.
        /// </summary>
        private static void RemapOriginalSize(XmlNode configurationNode, ModelDetailsData data)
        {
            var featureSize = configurationNode["Original"];
            if (featureSize != null)
            {
                configurationNode.RemoveChildIfExists("FeatureSize");
                configurationNode.RemoveChildIfExists("PatchSize");
                data.NewOrExistingItem("Other Parameters", "Feature Size")
                    .StoredValue = featureSize.InnerText;
                configurationNode.RemoveChildIfExists("Original");
            }
        }

        /// <summary>
        /// Service density codes "1", "3" and "5" become Low, Medium and High. Any other code shows
        /// nothing, and the Density child is removed in every case.
        /// </summary>
        private static void TranslateDenisty(XmlNode configurationNode, ModelDetailsData data)
        {
            var densityString = configurationNode.GetNodeValue_OrNull("Density");
            if (densityString != null)
            {
                switch (densityString)
                {
                    case "1":
                        data.NewOrExistingItem("Other Parameters", "Sampling Density").StoredValue =
                            LocalNetworkDensity.Low.ToString();
                        break;
                    case "3":
                        data.NewOrExistingItem("Other Parameters", "Sampling Density").StoredValue =
                            LocalNetworkDensity.Medium.ToString();
                        break;
                    case "5":
                        data.NewOrExistingItem("Other Parameters", "Sampling Density").StoredValue =
                            LocalNetworkDensity.High.ToString();
                        break;
                }
            }
            configurationNode.RemoveChildIfExists("Density");
        }

        /// <summary>Text node path = given path /text()</summary>
        private static void ParseModelDetailsNode(XmlNode serviceResponse, ModelDetailsData data, string groupName, string path)
        {
            // Each node matched by the path becomes a row named after its element, with the
            // element's full inner text as the stored value.
            var textNodes = serviceResponse.SelectNodes(path);
            foreach (var node in textNodes)
            {
                data.NewOrExistingItem(groupName, ((XmlNode)node).Name).StoredValue = ((XmlNode)node).InnerText;
            }
        }
    }
}
