/*
 * Collects the UI element descriptions for one feature and keeps their state in step with it. A
 * change on the feature, or on an element's Value, reruns UpdateState on each element that
 * supports it. Any property change on an element also rebuilds the feature. IsValidModel combines
 * the elements' error texts with the selection state of the visible selectors.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace VelleVel
{
    internal class UIElementsBuilder : IElementsBuilder, IFeatureElements
    {
        private SmSheetMetalFeature m_feature;
        private List<IUiElementInfo> m_uIElements = new List<IUiElementInfo>();

        public UIElementsBuilder(SmSheetMetalFeature feature)
        {
            m_feature = feature;
            m_feature.PropertyChanged += (s, e) =>
            {
                UpdateStateElements();
            };
        }

        public SmSheetMetalFeature SheetMetalFeature => m_feature;

        public IEnumerable<IUiElementInfo> UiElementsInfo => m_uIElements;

        public void Add(IUiElementInfo element)
        {
            // The Contains check keeps an element from being subscribed twice. The cast requires
            // each element to implement INotifyPropertyChanged.
            if (!m_uIElements.Contains(element))
            {
                ((INotifyPropertyChanged)element).PropertyChanged += (s, e) =>
                {
                    // State updates run only for Value changes, but Rebuild runs for every
                    // property change.
                    if (e.PropertyName == nameof(BindingElement.Value))
                        UpdateStateElements();
                    m_feature.Rebuild();
                };
                m_uIElements.Add(element);
            }
        }

        public void AddRange(IEnumerable<IUiElementInfo> uiElementInfos)
        {
            foreach (var item in uiElementInfos)
                Add(item);
        }

        public void UpdateStateElements()
        {
            var updatedStateElements = m_uIElements.OfType<IUpdatedState>();
            foreach (var element in updatedStateElements)
                element.UpdateState();
        }

        public bool IsValidModel()
        {
            var errors = m_uIElements.OfType<IDataErrorInfo>();
            bool result = errors.All(x => string.IsNullOrEmpty(x.Error));

            var selectorElements = m_uIElements.OfType<SelectorElement>();
            // Hidden selectors are not required. One visible selector with nothing selected makes
            // the model invalid.
            var requiredElements = selectorElements.Where(x => x.IsVisible);
            bool isSelected = requiredElements.All(x => x.IsSelected);
            
            return result && isSelected;
        }
    }
}
