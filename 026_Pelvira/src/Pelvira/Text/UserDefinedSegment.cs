/*
 * A segment that carries an arbitrary non-null payload of type T, set once at construction,
 * together with flags for scaling, style override and material, and a symbol count that callers
 * store freely.
 */
using System;
using Renlelia.Types.Generics;

namespace Pelvira.Text
{
    [Serializable]
    public sealed class UserDefinedSegment<T> : Segment
    {
        T content;
        bool _needScale;
        bool styleOverriden;
        bool _bMaterial;

        public T Content { get => content; }
        public bool NeedScale
        {
            get => _needScale;
            set
            {
                // Assigning the same value is a no-op; otherwise the flag takes the new value.
                if (_needScale != value)
                    _needScale = value;
            }
        }
        public bool StyleOverriden
        {
            get => styleOverriden;
            set
            {
                if (styleOverriden != value)
                    styleOverriden = value;
            }
        }

        public override int SymbolsCount
        {
            get
            {
                return _iSymbolsCount;
            }

            set
            {
                _iSymbolsCount = value;
            }
        }
        public bool IsMaterial { get => _bMaterial; set => _bMaterial = value; }

        public UserDefinedSegment(T content)
        {
            // A null reference payload throws. For a non-nullable value type T the check never
            // fires.
            if (content == null)
                throw new ArgumentNullException();

            this.content = content;
        }
    }
}
