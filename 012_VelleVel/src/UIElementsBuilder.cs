using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace VelleVel
{
    /// <summary>
    /// Collects UI element descriptions for one sheet-metal feature and keeps them in step with it.
    /// A property change on the feature makes every element that supports IUpdatedState refresh. A
    /// Value change on an added element refreshes them too. Any property change on an element also
    /// rebuilds the feature.
    /// </summary>
    internal class UIElementsBuilder : IElementsBuilder, IFeatureElements
    {
        SmSheetMetalFeature m_feature;

        List<IUiElementInfo> m_uIElements = new List<IUiElementInfo>();

        public UIElementsBuilder(SmSheetMetalFeature feature)
        {
            m_feature = feature;
            // Any property change on the feature refreshes the state of all elements.
            m_feature.PropertyChanged +=
                (s, e) =>
                {
                    UpdateStateElements();
                };
        }

        public SmSheetMetalFeature SheetMetalFeature
        {
            get { return m_feature; }
        }

        public IEnumerable<IUiElementInfo> UiElementsInfo => m_uIElements;
        

        public void Add(IUiElementInfo element)
        {
            // Duplicates are skipped so an element is never subscribed twice, which would double
            // the refreshes and rebuilds. The cast throws InvalidCastException for an element that
            // does not implement INotifyPropertyChanged.
            if (m_uIElements.Contains(element) == false)
            {
                ((INotifyPropertyChanged)element).PropertyChanged += (s, e) =>
                       {
                           if (e.PropertyName == nameof(BindingElement.Value))
                           {
                               UpdateStateElements();
                           }
                           // Rebuilds on every property change of the element, not only on Value.
                           m_feature.Rebuild();
                       };

                m_uIElements.Add(element);
            }
        }

        public void AddRange(IEnumerable<IUiElementInfo> uiElementInfos)
        {
            foreach (var item in uiElementInfos)
            {
                Add(item);
            }
        }

        public void UpdateStateElements()
        {
            foreach (var item in m_uIElements.OfType<IUpdatedState>())
            {
                item.UpdateState();
            }
        }

        public bool IsValidModel()
        {
            // True only when no element reports an error and every visible selector has a
            // selection. Hidden selectors are ignored, and an empty list passes.
            if (m_uIElements.OfType<IDataErrorInfo>().All(x => string.IsNullOrEmpty(x.Error)))
            {
                if (m_uIElements
                    .OfType<SelectorElement>()
                    .Where(x => x.IsVisible)
                    .All(x => x.IsSelected))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
