/*
 * Wraps each observable solution node in a new SolutionTreeViewModel that shares the one tree
 * builder given at construction.
 */
using Pelvira.Architecture.Models;

namespace Pelvira.Architecture.ViewModels
{
    class SolutionToViewModelConverter : IConverter<IObservableSolutionNode, SolutionTreeViewModel>
    {
        private readonly IProjectTreeViewModelBuilder _treeViewModelBuilder;

        public SolutionToViewModelConverter(IProjectTreeViewModelBuilder treeViewModelBuilder)
        {
            _treeViewModelBuilder = treeViewModelBuilder;
        }

        public SolutionTreeViewModel Convert(IObservableSolutionNode value)
        {
            // No caching: every call returns a separate view model.
            return new SolutionTreeViewModel(value, _treeViewModelBuilder);
        }
    }
}
