/*
 * Translates BCF archives, handled through Xbim.BCF, to and from the application's topic, comment,
 * viewpoint and component objects, and converts archives to and from JSON. Read keeps the loaded
 * archive in a field. The getters read from that field, and Write copies it, merges the edited
 * topics in and saves the copy, so writing relies on an earlier successful Read. Most steps branch
 * on the version string, as 1.0, 2.0 and 2.1-or-later store type, status, visibility and viewpoint
 * links differently. Cameras are mapped between direction form and target form, with the
 * orthogonal scale adjusted by a coefficient given to the constructor.
 */
#region using directives

using BcfElementClasses;
using BcfWpf;
using LorraLix;
using LorraLix.BcfWpf;
using LorraLix.BcfWpf.BcfInterfaces;
using LorraLix.Properties;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Media.Media3D;
using Xbim.BCF;
using Xbim.BCF.XMLNodes;

#endregion

namespace BcfAdapter
{
    /// <summary>
    /// Implements both the read/write and the JSON conversion interfaces on one stateful object.
    /// The archive loaded by the last Read is kept and reused by the getters and by Write, and each
    /// later Read replaces it.
    /// </summary>
    public class XbimBcfAdapter : IBcfReadWrite, IBcfJsonConvert
    {
        #region Fields

        /// <summary>
        /// Archive loaded by Read, or null when nothing has been read or the last read failed.
        /// While it is null, GetTopics, GetVersion and GetIfcNamesWithoutExtension return empty or
        /// default results, and Write clones this value as the base for saving.
        /// </summary>
        private Xbim.BCF.BCF m_bcf;
        /// <summary>
        /// Factor between the orthogonal camera scale stored in BCF and the one used by the
        /// application: reading multiplies by it and writing divides by it. With a value of 2, a
        /// stored scale of 10 becomes 20 in the application and is written back as 10. It stays 1
        /// unless the constructor receives a non-zero value.
        /// </summary>
        private double m_ortCamScaleCoef = 1;

        #endregion Fields

        #region Constructors

        public XbimBcfAdapter(double ortCamScaleCoef)
        {
            // Zero is refused because CreateBcfOrthogonalCamera divides by this coefficient.
            // Passing 0 keeps the default of 1, so scales pass through unchanged, while negative
            // values are accepted as given.
            if (ortCamScaleCoef != 0)
            {
                m_ortCamScaleCoef = ortCamScaleCoef;
            }
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Builds a new version 1.0 archive with a single topic and writes it to bcfFilePath,
        /// returning the result of WriteBcfToFile. The IFC paths contribute only their file names,
        /// each listed as an external file in the markup header; an empty list gives a header with
        /// no files.
        /// </summary>
        public bool CreateEmptyBCF(string bcfFilePath,
                                   List<string> ifcFilePaths)
        {
            #region Create Empty

            // Set up markup file header for BCF
            List<BCFFile> files = new List<BCFFile>();
            foreach (string ifcFilePath in ifcFilePaths)
            {
                // Only the name part is stored, so a path such as models/a.ifc is listed as a.ifc,
                // and GetIfcNamesWithoutExtension later reduces it further to a.
                var fileToAdd = new BCFFile { Filename = Path.GetFileName(ifcFilePath), isExternal = true };
                files.Add(fileToAdd);
            }
            // GetTopics and Write later walk Comments, Viewpoints, Snapshots and Visualizations
            // without null checks, so every collection of the new topic is created empty rather
            // than left null.
            var bcf = new Xbim.BCF.BCF
                          {
                              Version = new VersionXMLFile("1.0"),
                              Topics = new List<Topic>
                                           {
                                               new Topic
                                                   {
                                                       // The topic is assigned to and authored by the
                                                       // current OS user and dated now in UTC. For
                                                       // priority, status and type it takes the first value
                                                       // of each XsdConverter list, or null when that list
                                                       // is null or empty. Its title is an empty string and
                                                       // its index is 0.
                                                       Markup =
                                                           new MarkupXMLFile
                                                               {
                                                                   Header = new BCFHeader { Files = files },
                                                                   Comments = new List<BCFComment>(),
                                                                   Topic = new BCFTopic(Guid.NewGuid(), string.Empty)
                                                                       {
                                                                           AssignedTo = Environment.UserName,
                                                                           DueDate = DateTime.UtcNow,
                                                                           CreationAuthor = Environment.UserName,
                                                                           CreationDate = DateTime.UtcNow,
                                                                           Guid = Guid.NewGuid(),
                                                                           Priority = XsdConverter.PriorityValues != null &&
                                                                                      XsdConverter.PriorityValues.Count > 0
                                                                                          ? XsdConverter.PriorityValues
                                                                                                .First()
                                                                                          : null,
                                                                           TopicStatus = XsdConverter.TopicStatusValues != null &&
                                                                                         XsdConverter
                                                                                             .TopicStatusValues.Count > 0
                                                                                             ? XsdConverter
                                                                                                   .TopicStatusValues
                                                                                                   .First()
                                                                                             : null,
                                                                           TopicType = XsdConverter.TopicTypeValues != null &&
                                                                                       XsdConverter.TopicTypeValues.Count > 0
                                                                                           ? XsdConverter.TopicTypeValues
                                                                                                 .First()
                                                                                           : null,
                                                                           Index = 0
                                                                       },
                                                                   Viewpoints = new List<BCFViewpoint>()
                                                               },
                                                       Snapshots = new List<KeyValuePair<string, byte[]>>(),
                                                       Visualizations =
                                                           new List<KeyValuePair<string, VisualizationXMLFile>>()
                                                   }
                                           }
                          };

            #endregion

            #region Write to file

            return WriteBcfToFile(bcf, bcfFilePath);

            #endregion
        }

        #region Create

        /// <summary>
        /// Copies one archive topic's markup fields into a CustomTopic. Type and status start from
        /// the element value, falling back to the attribute when the element is null. For 2.0 a
        /// non-empty attribute then takes priority; for 1.0 the values are later replaced by
        /// GetTopics from the last comment; any other version uses only the attribute. For example,
        /// a 2.1 topic with element type X and attribute type Y ends with Y.
        /// </summary>
        private CustomTopic CreateCustomTopic(Topic bcfTopic,
                                              string bcfVersion)
        {
            var customTopic = new CustomTopic
                                  {
                                      AssignedTo = bcfTopic.Markup.Topic.AssignedTo,
                                      CreationAuthor = bcfTopic.Markup.Topic.CreationAuthor,
                                      CreationDate = bcfTopic.Markup.Topic.CreationDate,
                                      Description = bcfTopic.Markup.Topic.Description,
                                      DueDate = bcfTopic.Markup.Topic.DueDate,
                                      Guid = bcfTopic.Markup.Topic.Guid,
                                      Index = bcfTopic.Markup.Topic.Index,
                                      ModifiedAuthor = bcfTopic.Markup.Topic.ModifiedAuthor,
                                      ModifiedDate = bcfTopic.Markup.Topic.ModifiedDate,
                                      Priority = bcfTopic.Markup.Topic.Priority,
                                      ReferenceLink = bcfTopic.Markup.Topic.ReferenceLink,
                                      Stage = bcfTopic.Markup.Topic.Stage,
                                      Title = bcfTopic.Markup.Topic.Title,
                                      TopicType = bcfTopic.Markup.Topic.TopicType ??
                                                  bcfTopic.Markup.Topic.TopicType_attr,
                                      TopicStatus = bcfTopic.Markup.Topic.TopicStatus ??
                                                    bcfTopic.Markup.Topic.TopicStatus_attr
                                  };
            // Labels are trimmed and joined with ", " between items and no trailing separator, so
            // [" a", "b "] becomes "a, b" before NormalizeLabelString is applied. A null list
            // leaves Labels untouched, while an empty list yields the normalized empty string.
            if (bcfTopic.Markup.Topic.Labels != null)
            {
                string labelString = string.Empty;
                var labelsCount = bcfTopic.Markup.Topic.Labels.Count;
                for (int i = 0; i < labelsCount; i++)
                {
                    string label = bcfTopic.Markup.Topic.Labels[i].Trim();

                    if (labelsCount > 1 && i != (labelsCount - 1))
                    {
                        labelString += label + ", ";
                    }
                    else
                    {
                        labelString += label;
                    }
                }
                customTopic.Labels = BcfWpf.BcfGlobals.NormalizeLabelString(labelString);
            }

            // Version 2.0 topics may carry type and status both as element and as attribute. A
            // non-empty attribute wins, otherwise a non-empty element is used, and when both are
            // empty the value chosen by the initializer is kept.
            if (bcfVersion == "2.0")
            {
                if (!String.IsNullOrEmpty(bcfTopic.Markup.Topic.TopicType_attr))
                {
                    customTopic.TopicType = bcfTopic.Markup.Topic.TopicType_attr;
                }
                else if (!String.IsNullOrEmpty(bcfTopic.Markup.Topic.TopicType))
                {
                    customTopic.TopicType = bcfTopic.Markup.Topic.TopicType;
                }

                // TopicStatus
                if (!String.IsNullOrEmpty(bcfTopic.Markup.Topic.TopicStatus_attr))
                {
                    customTopic.TopicStatus = bcfTopic.Markup.Topic.TopicStatus_attr;
                }
                else if (!String.IsNullOrEmpty(bcfTopic.Markup.Topic.TopicStatus))
                {
                    customTopic.TopicStatus = bcfTopic.Markup.Topic.TopicStatus;
                }
            }
            else if (bcfVersion != "1.0")
            {
                // Versions other than 1.0 and 2.0 read type and status solely from the attributes,
                // even when that leaves them null while the elements hold values; 1.0 skips both
                // blocks.
                customTopic.TopicType = bcfTopic.Markup.Topic.TopicType_attr;
                customTopic.TopicStatus = bcfTopic.Markup.Topic.TopicStatus_attr;
            }

            // Each snapshot is copied under its archive key, but for 1.0 the loop stops after the
            // first one. A 1.0 topic therefore keeps only the snapshot that CreateCustomViewpoint
            // reads at position 0.
            foreach (KeyValuePair<string, byte[]> kvp in bcfTopic.Snapshots)
            {
                customTopic.Snapshots.ItemsAdd(kvp.Key, kvp.Value);
                if (bcfVersion == "1.0")
                {
                    break;
                }
            }

            return customTopic;
        }

        /// <summary>
        /// The comment's topic is read from bcfComment.Topic.ID, or is customTopic when the comment
        /// names none. Viewpoint links are resolved only for versions after 1.0, and only to
        /// viewpoints already added to the topic. That is why GetTopics adds viewpoints before
        /// comments.
        /// </summary>
        private CustomComment CreateCustomComment(BCFComment bcfComment,
                                                  CustomTopic customTopic,
                                                  string bcfVersion)
        {
            bool isBcfVersion_1_0 = (bcfVersion == "1.0");
            bool isBcfVersion_lower_2_1 = isBcfVersion_1_0 ? true : IsBcfVersionLower_2_1(bcfVersion);

            // Scalar fields, including Status and VerbalStatus, are copied unchanged for every
            // version. For 1.0, GetTopics additionally turns the last comment's Status and
            // VerbalStatus into the topic's type and status.
            var customComment = new CustomComment(bcfComment.Topic != null ? bcfComment.Topic.ID : customTopic.Guid)
                                    {
                                        Author = bcfComment.Author,
                                        Comment = bcfComment.Comment,
                                        Date = bcfComment.Date,
                                        Guid = bcfComment.Guid,
                                        ModifiedAuthor = bcfComment.ModifiedAuthor,
                                        ModifiedDate = bcfComment.ModifiedDate,
                                        Status = bcfComment.Status,
                                        VerbalStatus = bcfComment.VerbalStatus
                                    };

            if (!isBcfVersion_1_0)
            {
                if (bcfComment.Viewpoint != null)
                {
                    // The lookup key is the viewpoint ID the comment points to. If the topic holds
                    // no viewpoint with that ID, or the stored item is not a CustomViewpoint, the
                    // comment ends up with no viewpoint.
                    var markupViewPoint = customTopic.Viewpoints.ItemsFind(bcfComment.Viewpoint.ID);
                    if (markupViewPoint is CustomViewpoint)
                    {
                        CustomViewpoint viewPoint = (CustomViewpoint)markupViewPoint;
                        customComment.Viewpoints.ItemsAdd(viewPoint.ID, viewPoint);
                    }
                }
            }

            return customComment;
        }

        /// <summary>
        /// Acts only on 1.0 output. A topic without a visualization keyed "viewpoint" gets an empty
        /// pre-2.1 visualization under that key, plus a snapshot keyed "snapshot" when the bundled
        /// resource converts to bytes. Write calls this after rebuilding a topic's comments, so a
        /// 1.0 topic whose viewpoints were all skipped still gets a visualization entry.
        /// </summary>
        private void CheckAndCreateDefaultVisualization(Topic bcfTopic,
                                                        bool isBcfVersion_1_0)
        {
            if (isBcfVersion_1_0)
            {
                bool hasVisualization = bcfTopic.Visualizations.Exists(x => x.Key == "viewpoint");
                if (!hasVisualization)
                {
                    bcfTopic.Visualizations.Add(new KeyValuePair<string, VisualizationXMLFile>(
                                                    "viewpoint",
                                                    new VisualizationXMLFile_lower_2_1()));
                    // A null conversion result adds no snapshot, leaving the topic with a
                    // visualization but no image.
                    byte[] imageSource = Utils.ConvertBitmapToByteArray(Resources.snapshot);
                    if (imageSource != null)
                    {
                        bcfTopic.Snapshots.Add(new KeyValuePair<string, byte[]>(
                                                   "snapshot",
                                                   imageSource));
                    }
                }
            }
        }

        /// <summary>
        /// Chooses which visualizations GetTopics turns into viewpoints: for 1.0 only the first
        /// entry, and for other versions all of them in archive order. No visualizations gives an
        /// empty list. The result is a new list, so adding to or removing from it does not change
        /// the topic's own list.
        /// </summary>
        private List<KeyValuePair<string, VisualizationXMLFile>> CreateVisualizationPairs(Topic bcfTopic,
                                                                                          bool isBcfVersion_1_0)
        {
            var visualizationPairs = new List<KeyValuePair<string, VisualizationXMLFile>>();
            if (bcfTopic.Visualizations.Count > 0)
            {
                if (isBcfVersion_1_0)
                {
                    visualizationPairs.Add(bcfTopic.Visualizations[0]);
                }
                else
                {
                    visualizationPairs.AddRange(bcfTopic.Visualizations);
                }
            }

            return visualizationPairs;
        }

        /// <summary>
        /// Each camera is converted only if the visualization reports one, so a viewpoint may end
        /// with one camera, both or neither. A viewpoint with neither counts as new in
        /// IsViewpointForAdding and is skipped by Write.
        /// </summary>
        private void CreateCamerasInCustomViewpointByVisualizationXMLFile(CustomViewpoint customViewpoint,
                                                                          VisualizationXMLFile visXmlFile)
        {
            BCFOrthogonalCamera bcfOrthogonalCamera = visXmlFile.GetOrthogonalCamera();
            if (bcfOrthogonalCamera != null)
            {
                customViewpoint.OrthogonalCamera = CreateCustomOrthogonalCamera(bcfOrthogonalCamera);
            }

            BCFPerspectiveCamera bcfPerspectiveCamera = visXmlFile.GetPerspectiveCamera();
            if (bcfPerspectiveCamera != null)
            {
                customViewpoint.PerspectiveCamera = CreateCustomPerspectiveCamera(bcfPerspectiveCamera);
            }
        }

        /// <summary>
        /// Builds one CustomViewpoint from a visualization entry of the topic. Version 1.0 takes
        /// identity, snapshot and name from the first snapshot and the first visualization and
        /// generates a new ID on each call. Later versions look up the markup viewpoint whose file
        /// name matches the entry key. Components are then read from the matched visualization in
        /// the matching format, while cameras and sheet name come from the entry passed in.
        /// </summary>
        private CustomViewpoint CreateCustomViewpoint(Topic bcfTopic,
                                                      CustomTopic customTopic,
                                                      KeyValuePair<string, VisualizationXMLFile> visualizationKvp,
                                                      string bcfVersion)
        {
            bool isBcfVersion_1_0 = (bcfVersion == "1.0");
            bool isBcfVersion_lower_2_1 = isBcfVersion_1_0 ? true : IsBcfVersionLower_2_1(bcfVersion);

            var customViewpoint = new CustomViewpoint();

            // Keeping the source version on the viewpoint lets Write decide later how to rebuild
            // its visibility and view setup hints, even when the archive is saved as another
            // version.
            customViewpoint.BcfVerison = bcfVersion;

            // Set up neceassry variables for further work with data
            KeyValuePair<string, VisualizationXMLFile> visualizationPair = new KeyValuePair<string, VisualizationXMLFile>(null, null);
            if (isBcfVersion_1_0)
            {
                // Both a snapshot and a visualization are needed; otherwise the viewpoint keeps
                // its default ID and empty names but may still get cameras below. Because the ID
                // is generated here, reading the same file twice yields different viewpoint IDs.
                if (customTopic.Snapshots.Count > 0 && bcfTopic.Visualizations.Count > 0)
                {
                    customViewpoint.ID = Guid.NewGuid();

                    var assignableSnapshotKeyValue = customTopic.Snapshots.ItemsKeyOf(0);
                    if (assignableSnapshotKeyValue is string)
                    {
                        customViewpoint.SnapshotName = Path.GetFileNameWithoutExtension(assignableSnapshotKeyValue.ToString());
                    }
                    customViewpoint.SetImageFromByteArray(customTopic.Snapshots[0]);

                    customViewpoint.ViewpointName = Path.GetFileNameWithoutExtension(visualizationKvp.Key);
                    visualizationPair = bcfTopic.Visualizations[0];
                }
            }
            else
            {
                // Matching ignores extensions on both sides, so a markup entry with Viewpoint
                // "view1.bcfv" pairs with a visualization keyed "view1" or "view1.bcfv". When none
                // matches, the ID, names, image and components stay unset.
                BCFViewpoint bcfViewpoint = bcfTopic.Markup.Viewpoints.Find(x => Path.GetFileNameWithoutExtension(x.Viewpoint) == Path.GetFileNameWithoutExtension(visualizationKvp.Key));
                if (bcfViewpoint != null)
                {
                    string snapshotNameWithoutExtension = Path.GetFileNameWithoutExtension(bcfViewpoint.Snapshot);
                    string viewpointNameNameWithoutExtension = Path.GetFileNameWithoutExtension(bcfViewpoint.Viewpoint);

                    customViewpoint.ID = bcfViewpoint.ID;
                    customViewpoint.SnapshotName = snapshotNameWithoutExtension;
                    // The snapshot is found by comparing its key, without extension, to the
                    // markup's snapshot name. List.Find returns a default pair with a null value
                    // when nothing matches.
                    customViewpoint.SetImageFromByteArray(bcfTopic.Snapshots.Find(x => Path.GetFileNameWithoutExtension(x.Key) == snapshotNameWithoutExtension).Value);
                    customViewpoint.ViewpointName = viewpointNameNameWithoutExtension;
                    // The visualization used for components is looked up again by the markup's
                    // viewpoint name. It can differ from visualizationKvp only when two keys share
                    // the same name without extension.
                    visualizationPair = bcfTopic.Visualizations.Find(x => Path.GetFileNameWithoutExtension(x.Key) == viewpointNameNameWithoutExtension);

                    // Viewpoint order is read from the markup only from 2.1 on. For older
                    // versions, GetTopics numbers the viewpoints in reading order instead.
                    if (!isBcfVersion_lower_2_1)
                    {
                        customViewpoint.Index = bcfViewpoint.Index;
                    }
                }
            }

            // Set up components
            if (visualizationPair.Value != null)
            {
                // Pre-2.1 visualizations store each component with its own Selected and Visible
                // flags, so every component maps directly to one CustomComponent.
                if (isBcfVersion_lower_2_1)
                {
                    VisualizationXMLFile_lower_2_1 visXmlFile = GetValidVisualizationXMLFile_lower_2_1(visualizationPair.Value);
                    if (visXmlFile != null)
                    {
                        foreach (BCFComponent bcfComponent in visXmlFile.Components)
                        {
                            customViewpoint.Components.Add(CreateCustomComponent(bcfComponent));
                        }
                    }
                }
                else
                {
                    if (visualizationPair.Key != null && visualizationPair.Value != null)
                    {
                        // From 2.1 on, visibility is a default plus a list of exceptions, and
                        // selection is a separate list. Exceptions become Components and selection
                        // entries become SelectedComponents, so a component listed in both appears
                        // in both collections. A missing Visibility block yields no exception
                        // components.
                        VisualizationXMLFile_2_1 visXmlFile = GetValidVisualizationXMLFile_2_1(visualizationPair.Value);
                        if (visXmlFile != null)
                        {
                            foreach (BCFComponent_2_1 bcfComponent in visXmlFile.Components_2_1.Visibility?.Exceptions ?? new List<BCFComponent_2_1>())
                            {
                                customViewpoint.Components.Add(CreateCustomComponent(bcfComponent, visXmlFile));
                            }

                            //Add non-colored components (selected components)
                            List<BCFComponent_2_1> selectedComponents = visXmlFile.Components_2_1.Selection != null ? visXmlFile.Components_2_1.Selection.Components : null;
                            if (selectedComponents != null)
                            {
                                foreach (BCFComponent_2_1 bcfSelectedComponent in selectedComponents)
                                {
                                    customViewpoint.SelectedComponents.Add(CreateCustomComponent(bcfSelectedComponent, visXmlFile));
                                }
                            }

                            // DefaultVisibility keeps its initial value when the file has no
                            // Visibility block. Write later inverts this value to rebuild
                            // visibility for 2.1-or-later sources.
                            if (visXmlFile.Components_2_1.Visibility != null)
                                customViewpoint.DefaultVisibility = visXmlFile.Components_2_1.Visibility.DefaultVisibility;

                            if (visXmlFile.Components_2_1.ViewSetupHints != null)
                            {
                                BCFViewSetupHints hints = visXmlFile.Components_2_1.ViewSetupHints;
                                // Hints are copied only into a ViewSetupHints object the viewpoint
                                // already has. If the viewpoint has none, the file's hints are not
                                // kept.
                                if (customViewpoint.ViewSetupHints != null)
                                {
                                    ViewSetupHints customHints = customViewpoint.ViewSetupHints;
                                    customHints.SpacesVisible = hints.SpacesVisible;
                                    customHints.SpaceBoundariesVisible = hints.SpaceBoundariesVisible;
                                    customHints.OpeningsVisible = hints.OpeningsVisible;
                                }
                            }
                        }
                    }
                }
            }

            // Set up orthogonal and perspective cameras
            if (visualizationKvp.Key != null && visualizationKvp.Value != null)
            {
                // Cameras and sheet name come from the entry the caller passed, not from
                // visualizationPair. They are therefore applied even when the markup lookup above
                // found nothing.
                CreateCamerasInCustomViewpointByVisualizationXMLFile(customViewpoint, visualizationKvp.Value);
                customViewpoint.SheetName = visualizationKvp.Value.GetSheetName();
            }

            return customViewpoint;
        }

        /// <summary>
        /// Converts the BCF form (position, direction, up) to position, target and up. The target
        /// is the position plus the unit direction: position (1,2,3) with direction (0,0,-5) gives
        /// target (1,2,2). The up vector is normalized too, and the view-to-world scale is
        /// multiplied by the constructor coefficient.
        /// </summary>
        private CustomOrthogonalCamera CreateCustomOrthogonalCamera(BCFOrthogonalCamera bcfOrthogonalCamera)
        {
            Vector3D camrateDirectionNative = new Vector3D(bcfOrthogonalCamera.CameraDirection.X,
                                                     bcfOrthogonalCamera.CameraDirection.Y,
                                                     bcfOrthogonalCamera.CameraDirection.Z);
            // Vector3D.Normalize on a zero-length direction produces NaN components, which then
            // flow into the target point.
            camrateDirectionNative.Normalize();
            Vector3D cameraUpVector = new Vector3D(bcfOrthogonalCamera.CameraUpVector.X,
                                                   bcfOrthogonalCamera.CameraUpVector.Y,
                                                   bcfOrthogonalCamera.CameraUpVector.Z);
            cameraUpVector.Normalize();

            return new CustomOrthogonalCamera(
                     new Vector3D(bcfOrthogonalCamera.CameraViewPoint.X,
                                  bcfOrthogonalCamera.CameraViewPoint.Y,
                                  bcfOrthogonalCamera.CameraViewPoint.Z),
                     new Vector3D(bcfOrthogonalCamera.CameraViewPoint.X + camrateDirectionNative.X,
                                  bcfOrthogonalCamera.CameraViewPoint.Y + camrateDirectionNative.Y,
                                  bcfOrthogonalCamera.CameraViewPoint.Z + camrateDirectionNative.Z),
                     cameraUpVector,
                     bcfOrthogonalCamera.ViewToWorldScale * m_ortCamScaleCoef);
        }

        /// <summary>
        /// Uses the same position/target mapping as the orthogonal case. The field of view passes
        /// through unchanged, since the scale coefficient applies only to orthogonal cameras.
        /// </summary>
        private CustomPerspectiveCamera CreateCustomPerspectiveCamera(BCFPerspectiveCamera bcfPerspectiveCamera)
        {
            Vector3D camrateDirectionNative = new Vector3D(bcfPerspectiveCamera.CameraDirection.X,
                                       bcfPerspectiveCamera.CameraDirection.Y,
                                       bcfPerspectiveCamera.CameraDirection.Z);
            camrateDirectionNative.Normalize();
            Vector3D cameraUpVector = new Vector3D(bcfPerspectiveCamera.CameraUpVector.X,
                                                   bcfPerspectiveCamera.CameraUpVector.Y,
                                                   bcfPerspectiveCamera.CameraUpVector.Z);
            cameraUpVector.Normalize();

            return new CustomPerspectiveCamera(
                     new Vector3D(bcfPerspectiveCamera.CameraViewPoint.X,
                                  bcfPerspectiveCamera.CameraViewPoint.Y,
                                  bcfPerspectiveCamera.CameraViewPoint.Z),
                     new Vector3D(bcfPerspectiveCamera.CameraViewPoint.X + camrateDirectionNative.X,
                                  bcfPerspectiveCamera.CameraViewPoint.Y + camrateDirectionNative.Y,
                                  bcfPerspectiveCamera.CameraViewPoint.Z + camrateDirectionNative.Z),
                     cameraUpVector,
                     bcfPerspectiveCamera.FieldOfView);
        }

        /// <summary>
        /// Inverse of CreateCustomOrthogonalCamera: the direction is target minus position,
        /// normalized, so position (0,0,0) with target (0,10,0) gives direction (0,1,0), and the
        /// scale is divided by the coefficient. The up vector is written as the viewpoint holds it,
        /// without normalizing. Returns null when the viewpoint has no orthogonal camera.
        /// </summary>
        private BCFOrthogonalCamera CreateBcfOrthogonalCamera(CustomViewpoint customViewpoint)
        {
            BCFOrthogonalCamera bcfOrtCam = null;
            if (customViewpoint.OrthogonalCamera != null)
            {
                CustomOrthogonalCamera customOrtCam = customViewpoint.OrthogonalCamera;

                Vector3D camrateDirectionNative = new Vector3D(customOrtCam.CameraTarget.X - customOrtCam.CameraViewPoint.X,
                                                         customOrtCam.CameraTarget.Y - customOrtCam.CameraViewPoint.Y,
                                                         customOrtCam.CameraTarget.Z - customOrtCam.CameraViewPoint.Z);
                camrateDirectionNative.Normalize();

                bcfOrtCam = new BCFOrthogonalCamera(
                                new Vector(customOrtCam.CameraViewPoint.X,
                                           customOrtCam.CameraViewPoint.Y,
                                           customOrtCam.CameraViewPoint.Z),
                                new Vector(camrateDirectionNative.X,
                                           camrateDirectionNative.Y,
                                           camrateDirectionNative.Z),
                                new Vector(customOrtCam.CameraUpVector.X,
                                           customOrtCam.CameraUpVector.Y,
                                           customOrtCam.CameraUpVector.Z),
                                customOrtCam.ViewToWorldScale / m_ortCamScaleCoef);
            }

            return bcfOrtCam;
        }

        /// <summary>
        /// Mirror of CreateBcfOrthogonalCamera for perspective cameras. The field of view is
        /// written unchanged, and null is returned when the viewpoint has no perspective camera.
        /// </summary>
        private BCFPerspectiveCamera CreateBcfPerspectiveCamera(CustomViewpoint customViewpoint)
        {
            BCFPerspectiveCamera bcfPerspCam = null;
            if (customViewpoint.PerspectiveCamera != null)
            {
                CustomPerspectiveCamera customPerspCam = customViewpoint.PerspectiveCamera;

                Vector3D camrateDirectionNative = new Vector3D(customPerspCam.CameraTarget.X - customPerspCam.CameraViewPoint.X,
                                                         customPerspCam.CameraTarget.Y - customPerspCam.CameraViewPoint.Y,
                                                         customPerspCam.CameraTarget.Z - customPerspCam.CameraViewPoint.Z);
                camrateDirectionNative.Normalize();

                bcfPerspCam = new BCFPerspectiveCamera(
                                  new Vector(customPerspCam.CameraViewPoint.X,
                                             customPerspCam.CameraViewPoint.Y,
                                             customPerspCam.CameraViewPoint.Z),
                                  new Vector(camrateDirectionNative.X,
                                             camrateDirectionNative.Y,
                                             camrateDirectionNative.Z),
                                  new Vector(customPerspCam.CameraUpVector.X,
                                             customPerspCam.CameraUpVector.Y,
                                             customPerspCam.CameraUpVector.Z),
                                  customPerspCam.FieldOfView);
            }

            return bcfPerspCam;
        }

        /// <summary>
        /// Maps a pre-2.1 component, copying identity and color and re-encoding the flag strings. A
        /// selected component gets Selected "True" and Visible "True" or null; an unselected one
        /// gets Selected null and Visible "True" or "False". For example, Selected converting to
        /// true and Visible to false yields Selected "True" and Visible null.
        /// </summary>
        private CustomComponent CreateCustomComponent(BCFComponent bcfComponent)
        {
            var customComponent = new CustomComponent
            {
                OriginatingSystem = bcfComponent.OriginatingSystem,
                AuthoringToolId = bcfComponent.AuthoringToolId,
                Color = bcfComponent.Color,
                IfcGuid = bcfComponent.IfcGuid
            };

            bool selected = Utils.ConvertStringToBool(bcfComponent.Selected);
            bool visible = Utils.ConvertStringToBool(bcfComponent.Visible);
            if (selected)
            {
                customComponent.Selected = true.ToString();
                customComponent.Visible = visible ? true.ToString() : null;
            }
            else
            {
                customComponent.Selected = null;
                customComponent.Visible = visible.ToString();
            }

            return customComponent;
        }

        /// <summary>
        /// Rebuilds per-component flags from a 2.1 visualization, where they are not stored on the
        /// component itself. Selected means the IfcGuid appears in the selection list. Color comes
        /// from the coloring groups that contain the IfcGuid, and the last matching group wins. The
        /// flags are then encoded the same way as in the pre-2.1 overload.
        /// </summary>
        private CustomComponent CreateCustomComponent(BCFComponent_2_1 bcfComponent,
                                                      VisualizationXMLFile_2_1 visualizationXmlFile_2_1)
        {
            var customComponent = new CustomComponent();

            string ifcGuid = bcfComponent.IfcGuid;
            // In 2.1 files a component's visibility is derived and not stored. It starts from the
            // default visibility (visible when the file has no visibility block) and is inverted
            // if the component's IfcGuid appears among the exceptions. For example, default true
            // plus listed gives false, and default false plus listed gives true.
            bool visible = visualizationXmlFile_2_1.Components_2_1.Visibility?.DefaultVisibility ?? true;
            // A missing selection block or a null selection list counts as not selected.
            bool selected = visualizationXmlFile_2_1.Components_2_1.Selection != null && visualizationXmlFile_2_1.Components_2_1.Selection.Components != null ?
                                visualizationXmlFile_2_1.Components_2_1.Selection.Components.Exists(x => x.IfcGuid == ifcGuid) : false;

            customComponent.OriginatingSystem = bcfComponent.OriginatingSystem;
            customComponent.AuthoringToolId = bcfComponent.AuthoringToolId;
            customComponent.IfcGuid = ifcGuid;
            if (visualizationXmlFile_2_1.Components_2_1.Visibility?.Exceptions?.Exists(x => x.IfcGuid == ifcGuid) == true)
            {
                visible = !visible;
            }

            if (selected)
            {
                customComponent.Selected = true.ToString();
                customComponent.Visible = visible ? true.ToString() : null;
            }
            else
            {
                customComponent.Selected = null;
                customComponent.Visible = visible.ToString();
            }

            if (visualizationXmlFile_2_1.Components_2_1.Colorings != null)
            {
                foreach (BCFComponentColoringColor coloring in visualizationXmlFile_2_1.Components_2_1.Colorings)
                {
                    if (coloring.Components.Exists(x => x.IfcGuid == ifcGuid))
                    {
                        customComponent.Color = coloring.Color;
                    }
                }
            }

            return customComponent;
        }

        /// <summary>
        /// Builds a pre-2.1 component for writing. isBcfVersion_1_0 refers to the target file and
        /// clears both flags. nativeBcfVersion is the viewpoint's source version, and a 1.0 source
        /// writes the component as visible. Otherwise the flags come from the custom component and,
        /// in creation mode or for 2.1-or-later sources, are overridden by
        /// componentVisibilytyState. Write always passes true for isCreationMode.
        /// </summary>
        public BCFComponent CreateBcfComponentByCustomComponent(CustomComponent customComponent,
                                                                bool componentVisibilytyState,
                                                                bool isBcfVersion_1_0,
                                                                string nativeBcfVersion,
                                                                bool isCreationMode)
        {
            bool isBcfVersion_1_0_ = nativeBcfVersion == "1.0";
            // A null or unparsable nativeBcfVersion is treated as 1.0 by
            // ConvertVersionFromStringToDouble, so it counts as lower than 2.1 here but not as 1.0
            // in the test above.
            bool isBcfVersion_lower_2_1 = isBcfVersion_1_0_ ? true : IsBcfVersionLower_2_1(nativeBcfVersion);

            var bcfComponent = new BCFComponent();
            bcfComponent.OriginatingSystem = customComponent.OriginatingSystem;
            bcfComponent.AuthoringToolId = customComponent.AuthoringToolId;
            if (isBcfVersion_1_0)
            {
                bcfComponent.Selected = null;
                bcfComponent.Visible = null;
            }
            else
            {
                if (isBcfVersion_1_0_)
                {
                    bcfComponent.Selected = null;
                    bcfComponent.Visible = BcfGlobals.TrueValue;
                }
                else
                {
                    bool selected = Utils.ConvertStringToBool(customComponent.Selected);
                    bool visible = Utils.ConvertStringToBool(customComponent.Visible);
                    if (selected)
                    {
                        bcfComponent.Selected = BcfGlobals.TrueValue;
                        bcfComponent.Visible = visible ? BcfGlobals.TrueValue : null;
                    }
                    else
                    {
                        bcfComponent.Selected = null;
                        bcfComponent.Visible = visible.ToString();
                    }

                    // Override example: with componentVisibilytyState false, a selected component
                    // ends with Visible null and an unselected one with the false value. With it
                    // true, a selected component is forced visible and an unselected one keeps its
                    // own Visible.
                    if (isCreationMode || !isBcfVersion_lower_2_1)
                    {
                        if (componentVisibilytyState)
                        {
                            if (selected)
                            {
                                bcfComponent.Visible = BcfGlobals.TrueValue;
                            }
                        }
                        else
                        {
                            bcfComponent.Visible = selected ? null : BcfGlobals.FalseValue;
                        }
                    }
                }
            }

            string color = null;
            // Color is kept only when the Selected value just written converts to true. Target 1.0
            // writes Selected as null.
            if (Utils.ConvertStringToBool(bcfComponent.Selected) && !String.IsNullOrEmpty(customComponent.Color))
            {
                color = customComponent.Color;
            }
            bcfComponent.Color = color;

            // A null or empty IfcGuid is replaced by this fixed constant, so the written component
            // never carries an empty IfcGuid.
            string ifcGuid = "0000000000000000000000";
            if (!String.IsNullOrEmpty(customComponent.IfcGuid))
            {
                ifcGuid = customComponent.IfcGuid;
            }
            bcfComponent.IfcGuid = ifcGuid;

            return bcfComponent;
        }

        /// <summary>
        /// Builds the 2.1 component form, which carries only identifiers. Selection, visibility and
        /// color of 2.1 components are expressed by the lists they are placed in; see
        /// DetermineNativeComponents_2_1.
        /// </summary>
        public BCFComponent_2_1 CreateBcfComponentByCustomComponent_2_1(CustomComponent customComponent)
        {
            var bcfComponent = new BCFComponent_2_1();

            bcfComponent.OriginatingSystem = customComponent.OriginatingSystem;
            bcfComponent.AuthoringToolId = customComponent.AuthoringToolId;

            string ifcGuid = "0000000000000000000000";
            if (!String.IsNullOrEmpty(customComponent.IfcGuid))
            {
                ifcGuid = customComponent.IfcGuid;
            }
            bcfComponent.IfcGuid = ifcGuid;

            return bcfComponent;
        }


        #endregion

        /// <summary>
        /// Converts BCF file to Json file.
        /// </summary>
        /// <param name="bcfFilePath">Path to BCF file.</param>
        /// <param name="jsonFilePath">Path to created Json file.</param>
        /// <returns>True if convertion is successfull, and false if unsuccessfull.</returns>
        public bool ConvertBcfToJson(string bcfFilePath,
                                     string jsonFilePath)
        {
            bool result = false;
            // Reads into a local object, so a conversion does not change m_bcf. A failed read
            // returns false before any JSON file is created.
            var nativeBCF = ReadBcfFromFile(bcfFilePath);
            if (nativeBCF == null)
            {
                return result;
            }

            try
            {
                // Serializes the whole archive object graph with default Json.NET settings. Any
                // write or serialization error is swallowed and reported only through the false
                // result.
                File.WriteAllText(jsonFilePath, JsonConvert.SerializeObject(nativeBCF));
                result = true;
            }
            catch (Exception)
            {
                // Throw message in caller object
            }

            return result;
        }

        /// <summary>
        /// Converts Json file to BCF file.
        /// </summary>
        /// <param name="jsonFilePath">Path to Json file.</param>
        /// <param name="bcfFilePath">Path to created BCF file.</param>
        /// <returns>True if convertion is successfull, and false if unsuccessfull.</returns>
        public bool ConvertJsonToBcf(string jsonFilePath,
                                     string bcfFilePath)
        {
            Xbim.BCF.BCF bcf = null;

            try
            {
                // A missing file or malformed JSON leaves bcf null, and WriteBcfToFile then
                // returns false without touching bcfFilePath.
                bcf = JsonConvert.DeserializeObject<Xbim.BCF.BCF>(File.ReadAllText(jsonFilePath));
            }
            catch (Exception)
            {
                // Throw message in caller object
            }

            return WriteBcfToFile(bcf, bcfFilePath);
        }

        /// <summary>
        /// Parses a version with invariant culture and never returns less than 1.0. Null, empty and
        /// unparsable strings, and values below 1.0, all give 1.0, while "2.0" gives 2.0. "2.10"
        /// parses to 2.1, so IsBcfVersionLower_2_1 treats it as 2.1.
        /// </summary>
        private double ConvertVersionFromStringToDouble(string bcfVersionString)
        {
            double convertedVersion;
            double.TryParse(
                 "1.0",
                 NumberStyles.Any,
                 CultureInfo.InvariantCulture,
                 out convertedVersion);

            if (!String.IsNullOrEmpty(bcfVersionString))
            {
                double compareableVersion;
                double.TryParse(
                         bcfVersionString,
                         NumberStyles.Any,
                         CultureInfo.InvariantCulture,
                         out compareableVersion);

                if (compareableVersion > convertedVersion)
                {
                    convertedVersion = compareableVersion;
                }
            }

            return convertedVersion;
        }

        /// <summary>
        /// Writes components to visualizationXMLFile_2_1 for each pair and for each component.
        /// If topic contains more than one visualizationpair (viewpoint), it'means there are several different components in different viewpoints.
        /// It is necessary to determine generalized visibilyty of components for all colored components and all non-colored components:
        /// If default visibility is true, add invisibility exception for all components. 
        ///    Visibility - false.
        ///    Visibility - true, Exceptions - multi-colored components.
        /// If default visibility is false, add visibility exception for all selected components. 
        ///    Visibility - true.
        ///    Visibility - false, Exceptions - colored components.
        /// Visibility - true/false, Selection - non-colored components (should be improved in future).
        /// Multi-colored problem was solved by creation all colored components under default visibility in one visualizationPair. 
        /// In such case we'll have only one (backgroud) colored component group under property Colorings, on another hand 
        /// visibility state of components is handled under property Selection.
        /// Trick: additional full refresh is needed by raizing of visualiztion.Step event. In such case Colorings will handled before Visibility.
        /// Otherwise, coloring will not be drawn.
        /// Also should be noticed: native visibility state (Visibility.DefaultVisibility) says about visibility state of objects in Navisworks.
        /// And Visibility in comments describes vice versa of native visibility state even if it is duplicated.
        /// </summary>
        /// <param name="visualizationXMLFile_2_1"></param>
        /// <param name="customComponents"></param>
        /// <param name="componentVisibilytyState"></param>
        private void DetermineNativeComponents_2_1(VisualizationXMLFile_2_1 visualizationXMLFile_2_1,
                                                   ICollection<CustomComponent> customComponents,
                                                   bool componentVisibilytyState,
                                                   bool isCreationMode,
                                                   string bcfVersion)
        {
            // A null file, as returned by GetValidVisualizationXMLFile_2_1 when the required lists
            // are missing, leaves nothing to write.
            if (visualizationXMLFile_2_1 != null)
            {
                bool containsColoredComponents = false;
                bool containsNotColoredComponents = false;
                bool pureDefautVisibility = false;
                // A 2.0 source viewpoint with no components only records the default visibility
                // and adds no exceptions, selection or coloring.
                if (bcfVersion == "2.0" && customComponents.Count == 0)
                {
                    visualizationXMLFile_2_1.Components_2_1.Visibility.DefaultVisibility = componentVisibilytyState;
                    return;
                }

                bool isBcfVersion_lower_2_1 = IsBcfVersionLower_2_1(bcfVersion);

                Dictionary<string, List<CustomComponent>> coloredComponents = new Dictionary<string, List<CustomComponent>>();
                foreach (CustomComponent customComponent in customComponents)
                {
                    BCFComponent_2_1 nativeComponent = null;

                    // Outside creation mode no native component is built and the selection and
                    // exception lists stay unchanged; only the coloring groups and the default
                    // visibility are written.
                    if (isCreationMode)
                    {
                        nativeComponent = CreateBcfComponentByCustomComponent_2_1(customComponent);
                    }

                    bool selected = Utils.ConvertStringToBool(customComponent.Selected);
                    if (selected)
                    {
                        if (isCreationMode)
                        {
                            // In creation mode every selected component goes to the selection.
                            // When componentVisibilytyState is true it also goes to the
                            // exceptions, and since the default then becomes false, the exception
                            // makes it visible.
                            visualizationXMLFile_2_1.Components_2_1.Selection.Components.Add(nativeComponent);

                            if (componentVisibilytyState)
                            {
                                visualizationXMLFile_2_1.Components_2_1.Visibility.Exceptions.Add(nativeComponent);
                            }
                        }

                        if (isCreationMode || isBcfVersion_lower_2_1)
                        {
                            string color = customComponent.Color;
                            if (!String.IsNullOrEmpty(color))
                            {
                                if (!coloredComponents.ContainsKey(color))
                                {
                                    coloredComponents.Add(color, new List<CustomComponent> { customComponent });
                                }
                                else
                                {
                                    coloredComponents[color].Add(customComponent);
                                }
                            }
                        }

                        pureDefautVisibility = true;
                    }
                    else
                    {
                        if (isCreationMode)
                        {
                            // In creation mode every unselected component becomes an exception.
                            // With componentVisibilytyState false the default becomes true, so
                            // these exceptions are hidden.
                            visualizationXMLFile_2_1.Components_2_1.Visibility.Exceptions.Add(nativeComponent);
                        }

                        containsNotColoredComponents = true;
                    }

                    if(selected && Utils.ConvertStringToBool(customComponent.Visible))
                    {
                        containsColoredComponents = true;
                    }
                }

                // Each color gets its own BCFComponentColoringColor filled with fresh component
                // objects, separate from those already placed in the selection or exceptions.
                // Components that share a color string, such as two selected components with the
                // same color, land in one group.
                foreach (KeyValuePair<string, List<CustomComponent>> coloredComponent in coloredComponents)
                {
                    var nativeComponentColor = new BCFComponentColoringColor(coloredComponent.Key);
                    foreach (CustomComponent customComponent in coloredComponent.Value)
                    {
                        var nativeComponent = CreateBcfComponentByCustomComponent_2_1(customComponent);
                        nativeComponentColor.Components.Add(nativeComponent);
                    }

                    visualizationXMLFile_2_1.Components_2_1.Colorings.Add(nativeComponentColor);
                }

                // In creation mode every path below sets DefaultVisibility to
                // !componentVisibilytyState. Only outside creation mode can a selection-only set
                // with no visible components keep componentVisibilytyState as the default and drop
                // the exceptions list.
                if (pureDefautVisibility && !containsNotColoredComponents)
                {
                    if (containsColoredComponents)
                    {
                        visualizationXMLFile_2_1.Components_2_1.Visibility.DefaultVisibility = !componentVisibilytyState;
                    }
                    else
                    {
                        if (isCreationMode)
                        {
                            visualizationXMLFile_2_1.Components_2_1.Visibility.DefaultVisibility = !componentVisibilytyState;
                        }
                        else
                        {
                            visualizationXMLFile_2_1.Components_2_1.Visibility.DefaultVisibility = componentVisibilytyState;
                            visualizationXMLFile_2_1.Components_2_1.Visibility.Exceptions = null;
                        }
                    }
                }
                else
                {
                    visualizationXMLFile_2_1.Components_2_1.Visibility.DefaultVisibility = !componentVisibilytyState;
                }
            }
        }

        /// <summary>
        /// Returns the loaded archive's version, or "1.0" when nothing is loaded or the archive has
        /// no version file. A null VersionId is returned as it is.
        /// </summary>
        public string GetVersion()
        {
            string version = "1.0";
            if (m_bcf != null && m_bcf.Version != null)
            {
                version = m_bcf.Version.VersionId;
            }

            return version;
        }

        /// <summary>
        /// Converts every topic of the loaded archive that has markup into a CustomTopic keyed by
        /// its Guid. For each topic it clears stale 1.0 snapshots, copies the fields, builds the
        /// viewpoints and only then the comments. Viewpoints, comments and topics are each ordered
        /// before being added.
        /// </summary>
        public ObservableDictionary<Guid, CustomTopic> GetTopics()
        {
            var markupTopicsByGuid = new ObservableDictionary<Guid, CustomTopic>();
            if (m_bcf == null || m_bcf.Topics == null || m_bcf.Topics.Count == 0)
            {
                return markupTopicsByGuid;
            }

            #region Load Data

            // Iterate through topics
            string bcfVersion = GetVersion();
            bool isBcfVersion_1_0 = (bcfVersion == "1.0");
            bool isBcfVersion_lower_2_1 = isBcfVersion_1_0 ? true : IsBcfVersionLower_2_1(bcfVersion);

            List<CustomTopic> customTopics = new List<CustomTopic>();
            // 1.0 topics are numbered 0, 1, 2 and so on in archive order, so the later sort by
            // Index keeps that order.
            int firstTopicIndex = 0;
            foreach (Topic bcfTopic in m_bcf.Topics)
            {
                // Update each markip by needed fields
                if (bcfTopic.Markup != null)
                {
                    RemoveDefaultSnapshot(bcfTopic, isBcfVersion_1_0);
                    CustomTopic customTopic = CreateCustomTopic(bcfTopic, bcfVersion);
                    if(isBcfVersion_1_0)
                    {
                        customTopic.Index = firstTopicIndex++;
                    }

                    var topicCustomViewpoints = new List<CustomViewpoint>();
                    var viewpointIndex = 0;
                    foreach (var viewpoint in CreateVisualizationPairs(bcfTopic, isBcfVersion_1_0))
                    {
                        var customViewpoint = CreateCustomViewpoint(bcfTopic, customTopic, viewpoint, bcfVersion);
                        // Before 2.1, viewpoints are numbered by reading order, replacing any
                        // index. From 2.1 on, the markup index set in CreateCustomViewpoint is
                        // kept and used for sorting.
                        if(isBcfVersion_lower_2_1)
                        {
                            customViewpoint.Index = viewpointIndex++;
                        }
                        topicCustomViewpoints.Add(customViewpoint);
                    }

                    int topicCustomViewpointsCount = topicCustomViewpoints.Count;
                    if (topicCustomViewpointsCount > 0)
                    {
                        if (!isBcfVersion_lower_2_1 && topicCustomViewpointsCount > 1)
                        {
                            // OrderBy is a stable sort, so null indexes come first and viewpoints
                            // with equal indexes keep their archive order.
                            topicCustomViewpoints = topicCustomViewpoints.OrderBy(x => x.Index).ToList();
                        }

                        foreach (var viewpoint in topicCustomViewpoints)
                        {
                            customTopic.Viewpoints.ItemsAdd(viewpoint.ID, viewpoint);
                        }
                    }

                    // Add the comments to the topic
                    var topicCustomComments = new List<CustomComment>();
                    var markupCommentsCount = bcfTopic.Markup.Comments.Count;
                    for (int i = 0; i < markupCommentsCount; i++)
                    {
                        var bcfComment = bcfTopic.Markup.Comments[i];
                        topicCustomComments.Add(CreateCustomComment(bcfComment, customTopic, bcfVersion));

                        // Only the last comment counts. With comments A then B, a 1.0 topic takes
                        // its type from B.Status and its status from B.VerbalStatus, overriding
                        // what CreateCustomTopic set. A topic without comments keeps those values.
                        if (i == (markupCommentsCount - 1) && isBcfVersion_1_0)
                        {
                            // Topic data updation by last comment.
                            // Type and status info does not exist in Topic xml node, they are in Comment xml node.

                            string topicType = bcfComment.Status;
                            customTopic.TopicType = topicType;

                            string topicStatus = bcfComment.VerbalStatus;
                            customTopic.TopicStatus = topicStatus;
                        }
                    }

                    int topicCustomCommentsCount = topicCustomComments.Count;
                    if (topicCustomCommentsCount > 0)
                    {
                        if (!isBcfVersion_1_0 && topicCustomCommentsCount > 1)
                        {
                            // 1.0 comments keep file order; later versions are sorted by date, and
                            // comments with equal dates keep their file order.
                            topicCustomComments = topicCustomComments.OrderBy(x => x.Date).ToList();
                        }

                        foreach (var comment in topicCustomComments)
                        {
                            customTopic.Comments.ItemsAdd(comment.Guid, comment);
                        }
                    }

                    customTopics.Add(customTopic);
                }
            }

            // Sort topics
            int topicsCount = customTopics.Count;
            if (topicsCount > 0)
            {
                if (topicsCount > 1)
                {
                    // Topics are ordered by Index, with ties keeping archive order. For 1.0 the
                    // sequential numbering makes this the archive order.
                    customTopics = customTopics.OrderBy(x => x.Index).ToList();
                }

                foreach (var topic in customTopics)
                {
                    markupTopicsByGuid.ItemsAdd(topic.Guid, topic);
                }
            }

            #endregion

            return markupTopicsByGuid;
        }

        /// <summary>
        /// Collects the header file names of every topic, extensions removed, in topic order. Names
        /// are not de-duplicated, so two topics that reference a.ifc give "a" twice. Returns an
        /// empty list when nothing is loaded.
        /// </summary>
        public List<string> GetIfcNamesWithoutExtension()
        {
            List<string> ifcNames = new List<string>();
            if (m_bcf != null)
            {
                List<Topic> topics = m_bcf.Topics;
                if (topics != null && topics.Count > 0)
                {
                    foreach (Topic topic in topics)
                    {
                        if (topic.Markup != null && topic.Markup.Header != null && topic.Markup.Header.Files != null && topic.Markup.Header.Files.Count > 0)
                        {
                            foreach (BCFFile file in topic.Markup.Header.Files)
                            {
                                ifcNames.Add(Path.GetFileNameWithoutExtension(file.Filename));
                            }
                        }
                    }
                }
            }

            return ifcNames;
        }

        /// <summary>
        /// Casts VisualizationXMLFile to VisualizationXMLFile_2_1.
        /// </summary>
        /// <param name="visXmlFile"></param>
        /// <returns>VisualizationXMLFile_2_1 if cast is successfull or null in opposite case.</returns>
        private VisualizationXMLFile_2_1 GetValidVisualizationXMLFile_2_1(VisualizationXMLFile visXmlFile)
        {
            VisualizationXMLFile_2_1 result = null;
            if (visXmlFile != null)
            {
                result = (VisualizationXMLFile_2_1)visXmlFile;
                // The && binds tighter than ||. The file is therefore rejected when Components_2_1
                // is missing, or when both the visibility exceptions and the selection list are
                // missing; either list alone is enough to keep it.
                if (result == null || result.Components_2_1 == null || (result.Components_2_1.Visibility == null || result.Components_2_1.Visibility.Exceptions == null)
                        && (result.Components_2_1.Selection == null || result.Components_2_1.Selection.Components == null))
                {
                    result = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Casts VisualizationXMLFile to VisualizationXMLFile_lower_2_1.
        /// </summary>
        /// <param name="visXmlFile"></param>
        /// <returns>VisualizationXMLFile_lower_2_1 if cast is successfull or null in opposite case.</returns>
        private VisualizationXMLFile_lower_2_1 GetValidVisualizationXMLFile_lower_2_1(VisualizationXMLFile visXmlFile)
        {
            VisualizationXMLFile_lower_2_1 result = null;
            if (visXmlFile != null)
            {
                result = (VisualizationXMLFile_lower_2_1)visXmlFile;
                // A file without a Components list yields null, so callers skip component handling
                // for it.
                if (result == null || result.Components == null)
                {
                    result = null;
                }
            }

            return result;
        }

        /// <summary>
        /// On a freshly created visualization, Write calls this before setting the cameras. Null
        /// bitmap, clipping plane and line lists are replaced with empty ones, and existing lists
        /// are left alone.
        /// </summary>
        private void InitializeCommonVisualizationXMLFileFileds(VisualizationXMLFile visualizationXMLFile)
        {
            if (visualizationXMLFile.GetBitmaps() == null)
            {
                visualizationXMLFile.SetBitmaps(new List<BCFBitmap>());
            }
            if (visualizationXMLFile.GetClippingPlanes() == null)
            {
                visualizationXMLFile.SetClippingPlanes(new List<BCFClippingPlane>());
            }
            if (visualizationXMLFile.GetLines() == null)
            {
                visualizationXMLFile.SetLines(new List<BCFLine>());
            }
        }

        /// <summary>
        /// Examples: "2.0" gives 2.0 &lt; 2.1, so true; "2.1" and "3.0" give false; null, empty or
        /// unparsable text become 1.0 and give true.
        /// </summary>
        private bool IsBcfVersionLower_2_1(string bcfVersionString)
        {
            double compareableVersion = ConvertVersionFromStringToDouble(bcfVersionString);
            double convertedVersion = ConvertVersionFromStringToDouble("2.1");
            return compareableVersion < convertedVersion;
        }

        /// <summary>
        /// Determines new added viewpoint by viewpoint data in topic.
        /// New added viewpoint cannot have initial camera info: orthogonal or perspective, default state keeps 
        /// constants only for information propose.
        /// </summary>
        /// <param name="viewpoint">Viewpoint to determine</param>
        /// <returns>True for new added viewpoint, and false for predefined viewpoint from file</returns>
        private bool IsViewpointForAdding(CustomViewpoint viewpoint)
        {
            return viewpoint.OrthogonalCamera == null && viewpoint.PerspectiveCamera == null;
        }

        /// <summary>
        /// Reads data from BCF file.
        /// </summary>
        /// <param name="bcfFilePath">Path to BCF file.</param>
        /// <returns>True if data is successfully read from BCF file and false in opposite case.</returns>
        public bool Read(string bcfFilePath)
        {
            // A failed read sets m_bcf to null and discards any previously loaded archive, so a
            // later GetTopics returns an empty dictionary.
            m_bcf = ReadBcfFromFile(bcfFilePath);
            return m_bcf != null;
        }

        /// <summary>
        /// Opens the archive and deserializes it with Xbim.BCF. Any exception, such as a missing
        /// file or a malformed archive, is swallowed and null is returned. The using block disposes
        /// the stream even if Deserialize throws.
        /// </summary>
        private Xbim.BCF.BCF ReadBcfFromFile(string bcfFilePath)
        {
            Xbim.BCF.BCF bcf = null;

            try
            {
                using (FileStream stream = File.OpenRead(bcfFilePath))
                {
                    bcf = Xbim.BCF.BCF.Deserialize(stream);
                    stream.Close();
                }
            }
            catch (Exception)
            {
                // Throw message in caller object
            }

            return bcf;
        }

        /// <summary>
        /// Checks if default snapshot should be deleted. It occurs when we save new topic, 
        /// but after viewpoints will be added, default snapshot should be deleted.
        /// </summary>
        /// <param name="topic">checking topic</param>
        /// <param name="isBcfVersion_1_0"></param>
        private void RemoveDefaultSnapshot(Topic topic,
                                           bool isBcfVersion_1_0)
        {
            if (isBcfVersion_1_0)
            {
                if (topic != null)
                {
                    // Applies only to 1.0 topics whose visualization list exists but is empty. A
                    // null list, or any visualization present, keeps the snapshots.
                    if (topic.Visualizations != null && topic.Visualizations.Count == 0)
                    {
                        topic.Snapshots.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Keys by IfcGuid and keeps the first component for a given IfcGuid, ignoring later ones.
        /// A null dictionary is ignored. IfcGuid must be non-null, because Dictionary rejects null
        /// keys.
        /// </summary>
        private void AddComponentToDictionary(CustomComponent component,
                                             Dictionary<string, CustomComponent> components)
        {
            if (components != null)
            {
                if (!components.ContainsKey(component.IfcGuid))
                {
                    components.Add(component.IfcGuid, component);
                }
            }
        }

        /// <summary>
        /// Used with AddComponentToDictionary so that a later component replaces an earlier one
        /// with the same IfcGuid. Removing an absent key does nothing.
        /// </summary>
        private void RemoveComponentFromDictionary(CustomComponent component,
                                                   Dictionary<string, CustomComponent> components)
        {
            components.Remove(component.IfcGuid);
        }

        /// <summary>
        /// Writes all data into BCF file.
        /// </summary>
        /// <param name="topics">Contains all topics</param>
        /// <param name="bcfFilePath">BCF file path</param>
        /// <returns>True if writing is successfull</returns>
        public bool Write(ObservableCollection<CustomTopic> topics,
                          string bcfFilePath,
                          string bcfVersion)
        {
            // The target version sets the file layout (1.0, pre-2.1 or 2.1) for the whole archive.
            // Each viewpoint's BcfVerison decides how that viewpoint's visibility is interpreted.
            bool isBcfVersion_1_0 = bcfVersion == "1.0";
            bool isBcfVersion_lower_2_1 = isBcfVersion_1_0 ? true : IsBcfVersionLower_2_1(bcfVersion);

            // Works on a copy so m_bcf stays as read. It relies on a prior successful Read,
            // because m_bcf supplies the topics, headers and everything not rebuilt here.
            var nativeBCF = (Xbim.BCF.BCF)Utils.CreateObjectCopy(m_bcf);
            nativeBCF.Version = new VersionXMLFile(bcfVersion);

            // Convert topics from state in this app to native state before writing
            List<CustomTopic> customTopics = topics.ToList<CustomTopic>();

            // Remove deleted topics
            nativeBCF.Topics.RemoveAll(nativeTopic => !customTopics.Exists(editedTopic => editedTopic.Guid.Equals(nativeTopic.Markup.Topic.Guid)));

            // Change edited topics
            foreach (CustomTopic editedTopic in customTopics)
            {
                // Only topics already in the loaded archive are updated. An edited topic whose
                // Guid is not found there has no native topic and is not written.
                Topic nativeTopic = nativeBCF.Topics.Find(x => x.Markup.Topic.Guid.Equals(editedTopic.Guid));
                if (nativeTopic != null)
                {
                    UpdateMarkupTopicFieldsByCustomTopic(nativeTopic.Markup.Topic, editedTopic, bcfVersion);
                    // Visualizations, snapshots and markup viewpoints are cleared and rebuilt
                    // entirely from the edited viewpoints below, so anything the edited viewpoints
                    // do not hold is dropped.
                    nativeTopic.Visualizations.Clear();
                    nativeTopic.Snapshots.Clear();
                    nativeTopic.Markup.Viewpoints.Clear();

                    var viewpoints = editedTopic.Viewpoints;
                    for (int i = 0; i < viewpoints.Count; i++)
                    {
                        // For 1.0 output only the first viewpoint (i = 0) is written, because
                        // every 1.0 viewpoint would be stored under the same keys, "viewpoint" and
                        // "snapshot". Other versions write all viewpoints.
                        if (!isBcfVersion_1_0 || i <= 0)
                        {
                            // Without using Dispatcher need some time to add new viewpoint item into collection, that's why it is not accessible from binding yet.
                            CustomViewpoint editedViewpoint = viewpoints[i];

                            // Viewpoints without any camera count as newly added and are skipped
                            // entirely: no visualization, snapshot or markup entry is written for
                            // them.
                            if (editedViewpoint != null && !IsViewpointForAdding(editedViewpoint))
                            {
                                bool visible = true;
                                var componentsForWork = new Dictionary<string, CustomComponent>();
                                var viewpointBcfVersion = editedViewpoint.BcfVerison;
                                // CreateCustomViewpoint always sets BcfVerison, so null means the
                                // viewpoint did not come from it. For 1.0 output its components
                                // and selection are merged with visible left true. Otherwise the
                                // hidden components are collected with visible false, so they are
                                // written as exceptions against a visible default.
                                if (viewpointBcfVersion == null)
                                {
                                    if (bcfVersion == "1.0")
                                    {
                                        foreach (CustomComponent component in editedViewpoint.Components)
                                        {
                                            AddComponentToDictionary(component, componentsForWork);
                                        }
                                        foreach (CustomComponent component in editedViewpoint.SelectedComponents)
                                        {
                                            AddComponentToDictionary(component, componentsForWork);
                                        }
                                    }
                                    else
                                    {
                                        foreach (CustomComponent component in editedViewpoint.NotVisibleComponents)
                                        {
                                            AddComponentToDictionary(component, componentsForWork);
                                        }
                                        visible = false;
                                        foreach (CustomComponent component in editedViewpoint.SelectedComponents)
                                        {
                                            AddComponentToDictionary(component, componentsForWork);
                                        }
                                    }
                                }
                                else
                                {
                                    bool isBcfVersion_2_0 = viewpointBcfVersion == "2.0";
                                    // For a 2.0 source, the first component whose Visible parses
                                    // as a bool sets visible for the whole viewpoint: components
                                    // with Visible null, "False" and "True" give false. Every
                                    // component is still added to the dictionary.
                                    bool firstCustomComponentAdded = false;
                                    foreach (CustomComponent component in editedViewpoint.Components)
                                    {
                                        AddComponentToDictionary(component, componentsForWork);
                                        bool visibility;
                                        if (isBcfVersion_2_0 && !firstCustomComponentAdded && component.Visible != null && bool.TryParse(component.Visible, out visibility))
                                        {
                                            visible = visibility;
                                            firstCustomComponentAdded = true;
                                            continue;
                                        }
                                    }
                                    if (isBcfVersion_2_0)
                                    {
                                        if (componentsForWork.Count == 0)
                                        {
                                            // Native visibility state from basic viewpoint
                                            visible = true;
                                        }
                                    }
                                    else
                                    {
                                        if (viewpointBcfVersion != "1.0")
                                        {
                                            // For 2.1-or-later sources, visible is the inverse of
                                            // the stored DefaultVisibility.
                                            // DetermineNativeComponents_2_1 writes !visible as the
                                            // default, so a file read and saved again keeps its
                                            // default. A 1.0 source keeps visible true.
                                            if (editedViewpoint.DefaultVisibility != null)
                                            {
                                                visible = !editedViewpoint.DefaultVisibility.Value;
                                            }
                                        }
                                    }
                                    // Selected components replace any entry already keyed by the
                                    // same IfcGuid, so their selected flags win over the plain
                                    // exception entry read from the file.
                                    foreach (CustomComponent component in editedViewpoint.SelectedComponents)
                                    {
                                        RemoveComponentFromDictionary(component, componentsForWork);
                                        AddComponentToDictionary(component, componentsForWork);
                                    }
                                }

                                // Create visualization xml file
                                VisualizationXMLFile nativeVisualizationXmlFile = null;
                                if (!IsViewpointForAdding(editedViewpoint))
                                {
                                    // The visualization class follows the target version, not the
                                    // viewpoint's source version.
                                    if (isBcfVersion_lower_2_1)
                                    {
                                        nativeVisualizationXmlFile = new VisualizationXMLFile_lower_2_1();
                                    }
                                    else
                                    {
                                        nativeVisualizationXmlFile = new VisualizationXMLFile_2_1();
                                    }
                                    InitializeCommonVisualizationXMLFileFileds(nativeVisualizationXmlFile);
                                    nativeVisualizationXmlFile.SetOrthogonalCamera(CreateBcfOrthogonalCamera(editedViewpoint));
                                    nativeVisualizationXmlFile.SetPerspectiveCamera(CreateBcfPerspectiveCamera(editedViewpoint));
                                    nativeVisualizationXmlFile.SetSheetName(editedViewpoint.SheetName);

                                    // Create new visualazation for writing

                                    var newVisualization = new KeyValuePair<string, VisualizationXMLFile>(
                                                              isBcfVersion_1_0 ? "viewpoint" : editedViewpoint.ViewpointName,
                                                              nativeVisualizationXmlFile);

                                    // Pre-2.1 output writes one component per dictionary entry
                                    // with its own flags. 2.1 output hands the whole set to
                                    // DetermineNativeComponents_2_1, which derives the default
                                    // visibility, exceptions, selection and colorings.
                                    if (isBcfVersion_lower_2_1)
                                    {
                                        if (nativeVisualizationXmlFile != null)
                                        {
                                            VisualizationXMLFile_lower_2_1 visXmlFile = GetValidVisualizationXMLFile_lower_2_1(nativeVisualizationXmlFile);
                                            if (visXmlFile != null)
                                            {
                                                foreach (CustomComponent customComponent in componentsForWork.Values)
                                                {
                                                    BCFComponent nativeComponent = CreateBcfComponentByCustomComponent(customComponent, visible, isBcfVersion_1_0, viewpointBcfVersion, true);
                                                    visXmlFile.Components.Add(nativeComponent);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        VisualizationXMLFile_2_1 visXmlFile = GetValidVisualizationXMLFile_2_1(nativeVisualizationXmlFile);
                                        DetermineNativeComponents_2_1(visXmlFile, componentsForWork.Values, visible, true, editedViewpoint.BcfVerison);
                                    }

                                    // The key is "viewpoint" for 1.0 and the bare ViewpointName
                                    // otherwise, while the markup entry below appends ".bcfv".
                                    // CreateCustomViewpoint pairs them by comparing names without
                                    // extension.
                                    nativeTopic.Visualizations.Add(newVisualization);
                                }

                                // View setup hints exist only in 2.1 output. Viewpoints from null,
                                // 1.0 or 2.0 sources get all three hints false, and others copy
                                // the edited hints. When the edited viewpoint has no hints, the
                                // newly created hints object is written as constructed.
                                if (!isBcfVersion_lower_2_1)
                                {
                                    if (nativeVisualizationXmlFile != null)
                                    {
                                        VisualizationXMLFile_2_1 visXmlFile = GetValidVisualizationXMLFile_2_1(nativeVisualizationXmlFile);
                                        if (visXmlFile != null && visXmlFile.Components_2_1 != null)
                                        {
                                            if (visXmlFile.Components_2_1.ViewSetupHints == null)
                                            {
                                                visXmlFile.Components_2_1.ViewSetupHints = new BCFViewSetupHints();
                                            }
                                            BCFViewSetupHints nativeHints = visXmlFile.Components_2_1.ViewSetupHints;

                                            // Arguments null and Empty represent the same option - use default
                                            // Argument "1.0" - use default
                                            // Argument "2.0" for completed support of view setup hints, but it is not used
                                            // Other bcf versions support customized values of view setup hints
                                            if (viewpointBcfVersion == null || viewpointBcfVersion == "1.0" || viewpointBcfVersion == "2.0")
                                            {
                                                bool visibility = false;
                                                nativeHints.SpacesVisible = visibility;
                                                nativeHints.SpaceBoundariesVisible = visibility;
                                                nativeHints.OpeningsVisible = visibility;
                                            }
                                            else
                                            {
                                                // BCF support version 2.1 and higher, but if the application is not updated you'll get here too

                                                if (editedViewpoint.ViewSetupHints != null)
                                                {
                                                    ViewSetupHints hints = editedViewpoint.ViewSetupHints;
                                                    nativeHints.SpacesVisible = hints.SpacesVisible;
                                                    nativeHints.SpaceBoundariesVisible = hints.SpaceBoundariesVisible;
                                                    nativeHints.OpeningsVisible = hints.OpeningsVisible;
                                                }
                                            }
                                        }
                                    }
                                }

                                // 1.0 stores the image under the fixed key "snapshot", and later
                                // versions under SnapshotName. The bytes come from the viewpoint's
                                // current image.
                                string snapshotName = isBcfVersion_1_0 ? "snapshot" : editedViewpoint.SnapshotName;
                                var snapshot = new KeyValuePair<string, byte[]>(snapshotName, editedViewpoint.GetImageByteArray());
                                nativeTopic.Snapshots.Add(snapshot);

                                if (!isBcfVersion_1_0)
                                {
                                    // Markup entries name files by adding ".png" and ".bcfv"
                                    // suffixes, so SnapshotName "snap1" and ViewpointName "view1"
                                    // give snap1.png and view1.bcfv. The index is written only for
                                    // 2.1 output.
                                    var newViewpoint = new BCFViewpoint(editedViewpoint.ID)
                                    {
                                        Snapshot = editedViewpoint.SnapshotName + ".png",
                                        Viewpoint = editedViewpoint.ViewpointName + ".bcfv",
                                        Index = isBcfVersion_lower_2_1 ? null: editedViewpoint.Index,
                                    };
                                    nativeTopic.Markup.Viewpoints.Add(newViewpoint);
                                }
                            }
                        }
                    }
                }
            }

            // By this pass every topic's viewpoints have been rebuilt; comments are now
            // synchronized topic by topic.
            foreach (Topic nativeTopic in nativeBCF.Topics)
            {
                CustomTopic editedTopic = customTopics.Find(x => x.Guid.Equals(nativeTopic.Markup.Topic.Guid));
                if (editedTopic != null)
                {
                    // Native comments whose Guid is not among the edited topic's comments are
                    // deleted before the remaining ones are updated or added.
                    nativeTopic.Markup.Comments.RemoveAll(nativeComment => !editedTopic.Comments.ItemsContains(nativeComment.Guid));

                    foreach (CustomComment editedComment in editedTopic.Comments)
                    {
                        // For 1.0, a comment is removed from the output instead of updated when
                        // its first viewpoint has a non-empty snapshot name that differs from the
                        // key of the topic's first snapshot.
                        if (isBcfVersion_1_0 && editedComment.Viewpoints != null && editedComment.Viewpoints.Count > 0 && editedTopic.Snapshots != null && editedTopic.Snapshots.Count > 0)
                        {
                            var assignableSnapshotKeyValue = editedTopic.Snapshots.ItemsKeyOf(0);

                            if (assignableSnapshotKeyValue is string && !String.IsNullOrEmpty(editedComment.Viewpoints[0].SnapshotName) && editedComment.Viewpoints[0].SnapshotName != assignableSnapshotKeyValue.ToString())
                            {
                                nativeTopic.Markup.Comments.RemoveAll(x => x.Guid == editedComment.Guid);
                                continue;
                            }
                        }

                        UpdateOrCreateBcfCommentByCustomComment(nativeTopic, editedTopic, editedComment, bcfVersion);
                    }

                    CheckAndCreateDefaultVisualization(nativeTopic, isBcfVersion_1_0);
                }
            }

            return WriteBcfToFile(nativeBCF, bcfFilePath);
        }

        /// <summary>
        /// Serializes the archive and copies the stream into a newly created or truncated file.
        /// Returns false for a null archive without touching the path, and false when creating,
        /// serializing or copying throws. An exception after File.Create leaves the target created
        /// or emptied.
        /// </summary>
        private bool WriteBcfToFile(Xbim.BCF.BCF bcf, string bcfFilePath)
        {
            bool result = false;
            if (bcf == null)
            {
                return result;
            }

            try
            {
                using (FileStream stream = File.Create(bcfFilePath))
                {
                    bcf.Serialize().CopyTo(stream);
                    stream.Close();
                    result = true;
                }
            }
            catch (Exception)
            {
                // Throw message in caller object
            }

            return result;
        }

        #region Update

        /// <summary>
        /// Updates native object BCFTopic fields by corresponding values from custom topic.
        /// </summary>
        /// <param name="markupTopic">The topic from native BCF file</param>
        /// <param name="customTopic">The topic from application</param>
        private void UpdateMarkupTopicFieldsByCustomTopic(BCFTopic markupTopic,
                                                          CustomTopic customTopic,
                                                          string bcfVersion)
        {
            if (markupTopic == null || customTopic == null)
            {
                return;
            }

            string title = customTopic.Title;
            bool isBcfVersion_1_0 = bcfVersion == "1.0";
            bool isBcfVersion_2_0 = bcfVersion == "2.0";

            markupTopic.AssignedTo = customTopic.AssignedTo;
            markupTopic.CreationAuthor = customTopic.CreationAuthor;
            markupTopic.CreationDate = customTopic.CreationDate;
            markupTopic.Description = customTopic.Description;
            // Index is dropped for 1.0, and DueDate and Stage are written only for versions other
            // than 1.0 and 2.0. The element forms of type and status are kept only for 2.0, while
            // the attribute forms are written for every version except 1.0. So 2.0 writes both
            // forms, 2.1 only the attributes, and 1.0 neither.
            markupTopic.Index = !isBcfVersion_1_0 ? customTopic.Index : null;
            markupTopic.ModifiedAuthor = customTopic.ModifiedAuthor;
            markupTopic.ModifiedDate = customTopic.ModifiedDate;
            markupTopic.Priority = customTopic.Priority;
            markupTopic.ReferenceLink = customTopic.ReferenceLink;
            markupTopic.DueDate = isBcfVersion_1_0 || isBcfVersion_2_0 ? null : customTopic.DueDate;
            markupTopic.Stage = !isBcfVersion_1_0 && !isBcfVersion_2_0 ? customTopic.Stage : null;
            // A null or empty title is replaced by the resource text, so the written topic always
            // has a title.
            markupTopic.Title = String.IsNullOrEmpty(title) ? Resources.IDS_EMPTY_TOPIC : title;
            markupTopic.TopicType = isBcfVersion_2_0 ? customTopic.TopicType : null;
            markupTopic.TopicStatus = isBcfVersion_2_0 ? customTopic.TopicStatus : null;
            markupTopic.TopicType_attr = !isBcfVersion_1_0 ? customTopic.TopicType : null;
            markupTopic.TopicStatus_attr = !isBcfVersion_1_0 ? customTopic.TopicStatus : null;

            if (!String.IsNullOrEmpty(customTopic.Labels))
            {
                // The application keeps labels as one string. The normalized string is split on
                // "," with or without a following space, empty parts are dropped and each part is
                // trimmed, so a normalized "a, b,,c" gives a, b and c. An empty string sets the
                // list to null.
                string[] labels = BcfGlobals.NormalizeLabelString(customTopic.Labels).Split(new string[] { ", ", "," }, StringSplitOptions.RemoveEmptyEntries);
                markupTopic.Labels = new List<string>();
                foreach (string label in labels)
                {
                    markupTopic.Labels.Add(label.Trim());
                }
            }
            else
            {
                markupTopic.Labels = null;
            }
        }

        /// <summary>
        /// Overwrites an existing pre-2.1 component in place. Color becomes null when empty, and
        /// IfcGuid falls back to the fixed constant when empty. For a 1.0 target, Selected and
        /// Visible keep their old values; otherwise they are copied verbatim, without the
        /// re-encoding done by CreateBcfComponentByCustomComponent.
        /// </summary>
        public void UpdateBcfComponentFieldsByCustomComponent(BCFComponent bcfComponent,
                                                              CustomComponent customComponent,
                                                              bool isBcfVersion_1_0)
        {
            #region Initial Values

            string color = null;
            if (!String.IsNullOrEmpty(customComponent.Color))
            {
                color = customComponent.Color;
            }
            string ifcGuid = "0000000000000000000000";
            if (!String.IsNullOrEmpty(customComponent.IfcGuid))
            {
                ifcGuid = customComponent.IfcGuid;
            }

            #endregion

            #region Update Fields

            bcfComponent.AuthoringToolId = customComponent.AuthoringToolId;
            bcfComponent.Color = color;
            bcfComponent.IfcGuid = ifcGuid;
            bcfComponent.OriginatingSystem = customComponent.OriginatingSystem;

            if (!isBcfVersion_1_0)
            {
                bcfComponent.Selected = customComponent.Selected;
                bcfComponent.Visible = customComponent.Visible;
            }

            #endregion
        }

        /// <summary>
        /// In-place counterpart for 2.1 components that touches only the identifiers, because
        /// selection, visibility and color live in the visualization's lists.
        /// </summary>
        public void UpdateBcfComponentFieldsByCustomComponent_2_1(BCFComponent_2_1 bcfComponent,
                                                                 CustomComponent customComponent)
        {
            #region Initial Values

            string ifcGuid = "0000000000000000000000";
            if (!String.IsNullOrEmpty(customComponent.IfcGuid))
            {
                ifcGuid = customComponent.IfcGuid;
            }

            #endregion

            #region Update Fields

            bcfComponent.AuthoringToolId = customComponent.AuthoringToolId;
            bcfComponent.OriginatingSystem = customComponent.OriginatingSystem;
            bcfComponent.IfcGuid = ifcGuid;

            #endregion
        }

        /// <summary>
        /// Updates or creates native object BCFComment by corresponding values from custom comment.
        /// </summary>
        /// <param name="bcfTopic">The topic from native BCF</param>
        /// <param name="editedTopic">The topic from application</param>
        /// <param name="editedComment">The comment from application</param>
        private void UpdateOrCreateBcfCommentByCustomComment(Topic bcfTopic,
                                                             CustomTopic editedTopic,
                                                             CustomComment editedComment,
                                                             string bcfVersion)
        {
            bool isBcfVersion_1_0 = bcfVersion == "1.0";
            bool isBcfVersion_lower_2_1 = isBcfVersion_1_0 ? true : IsBcfVersionLower_2_1(bcfVersion);
            string status = null;
            string verbalStatus = null;
            Guid? topicGuid = null;
            // Before 2.1, comments carry Status and VerbalStatus, with null or empty turned into
            // an empty string, and a reference to their topic Guid. From 2.1 on, all three are
            // written as null.
            if (isBcfVersion_lower_2_1)
            {
                string editedCommentStatus = editedComment.Status;
                status = String.IsNullOrEmpty(editedCommentStatus) ? String.Empty : editedCommentStatus;

                string editedCommentVerbalStatus = editedComment.VerbalStatus;
                verbalStatus = String.IsNullOrEmpty(editedCommentVerbalStatus) ? String.Empty : editedCommentVerbalStatus;

                topicGuid = editedTopic.Guid;
            }

            // An existing comment is matched by Guid and updated; otherwise a new one is appended.
            // ModifiedAuthor, ModifiedDate and VerbalStatus are set in both cases below.
            BCFComment nativeComment = bcfTopic.Markup.Comments.Find(x => x.Guid.Equals(editedComment.Guid));
            if (nativeComment != null)
            {
                nativeComment.Author = editedComment.Author;
                nativeComment.Comment = editedComment.Comment;
                nativeComment.Date = editedComment.Date;
                nativeComment.Topic = topicGuid.HasValue ? new AttrIDNode(topicGuid.Value) : null;
                nativeComment.Status = status;
            }
            else
            {
                nativeComment = new BCFComment(editedComment.Guid,
                                                topicGuid,
                                                status,
                                                editedComment.Date,
                                                editedComment.Author,
                                                editedComment.Comment);
                bcfTopic.Markup.Comments.Add(nativeComment);
            }
            nativeComment.ModifiedAuthor = editedComment.ModifiedAuthor;
            nativeComment.ModifiedDate = editedComment.ModifiedDate;
            nativeComment.VerbalStatus = verbalStatus;

            // We can't determine using on comment level if we should add new viewpoint or point to the existing one.
            //      1. It will be problen for updating and adding comment, comment has unique guid. 
            //      2. If we'll create new guids for viewpoints it will case the problem with identifying viewpoints on the UI level.
            // Add new viewpoints, which actually does not exist yet, is occured in topic dialog window
            nativeComment.Viewpoint = null;
            // Only a comment with exactly one viewpoint that has a camera gets a link, by
            // viewpoint ID. Zero or several viewpoints, a viewpoint without a camera, or 1.0
            // output leave the link null.
            if (!isBcfVersion_1_0 && editedComment.Viewpoints.Count == 1)
            {
                var viewpointFromComment = editedComment.Viewpoints.First();
                if (!IsViewpointForAdding(viewpointFromComment))
                {
                    nativeComment.Viewpoint = new AttrIDNode(viewpointFromComment.ID);
                }
            }
        }

        #endregion Update

        #endregion Methods
    }
}
