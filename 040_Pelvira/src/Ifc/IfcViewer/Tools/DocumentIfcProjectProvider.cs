/*
 * Builds a solution node for a document by selecting the McIfcEntity objects in it, converting
 * each one through the project converter and adding the non-null results as projects. Entities
 * whose type is not IfcProject come back null from the converter and are dropped, so a document
 * without projects yields an empty solution.
 */
using System;
using System.Collections.Generic;
using Pelvira.Architecture;
using Pelvira.Architecture.Models;
using Pelvira.DatabaseServices;
using SimpleBim;

namespace Pelvira.Ifc.IfcViewer.Tools
{
    /// <summary>
    /// Provides projects storage of a given <see cref="IContainer"/> document.
    /// The resulting projects are encapsulated in <see cref="IObservableSolutionNode"/>.
    /// </summary>
    internal class DocumentIfcProjectProvider : IConverter<IContainer, IObservableSolutionNode>
    {
        private readonly IConverter<IMcIfcEntity, IProjectNode> _converter;

        public DocumentIfcProjectProvider()
        {
            _converter = new McIfcEntityToIProjectNodeSafeConverter();
        }

        public IObservableSolutionNode Convert(IContainer document)
        {
            var projects = new List<IProjectNode>();
            // A null document throws at document.Id.
            var ids = McObjectManager.SelectObjects(ObjectFilter.Create()
                                                                .AddDocId(new McObjectId(document.Id))
                                                                .AddType(typeof (McIfcEntity)));
            foreach (var id in ids)
            {
                // If this lookup gives null, the converter returns null for it and the id is
                // skipped.
                var mcIfcEntity = id.GetObjectOfType<McIfcEntity>();
                var project = _converter.Convert(mcIfcEntity);
                if (project != null)
                {
                    projects.Add(project);
                }
            }

            var solutionNode = new IfcSolutionNode();
            solutionNode.AddProjects(projects);
            return solutionNode;
        }
    }
}
