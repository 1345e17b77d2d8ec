// Stand-in for the Revit API (RevitAPI.dll), written for this project: not Autodesk's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public abstract class ElementFilter
    {
        /// <summary>
        /// Revit exposes this test as the public PassesFilter(Element); here it is the internal
        /// Passes, so code outside this assembly cannot call it.
        /// </summary>
        internal abstract bool Passes(Element element);
    }

    public class ElementCategoryFilter : ElementFilter
    {
        private readonly ElementId _categoryId;
        private readonly bool _inverted;

        public ElementCategoryFilter(BuiltInCategory category, bool inverted = false)
            : this(new ElementId(category), inverted)
        {
        }

        public ElementCategoryFilter(ElementId categoryId, bool inverted = false)
        {
            _categoryId = categoryId;
            _inverted = inverted;
        }

        internal override bool Passes(Element element) => (element.Category?.Id == _categoryId) != _inverted;
    }

    public class ElementMulticategoryFilter : ElementFilter
    {
        private readonly List<ElementId> _categoryIds;
        private readonly bool _inverted;

        public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories, bool inverted = false)
        {
            _categoryIds = categories.Select(c => new ElementId(c)).ToList();
            _inverted = inverted;
        }

        internal override bool Passes(Element element) => (element.Category != null && _categoryIds.Contains(element.Category.Id)) != _inverted;
    }

    public class ElementMulticlassFilter : ElementFilter
    {
        private readonly List<Type> _types;
        private readonly bool _inverted;

        public ElementMulticlassFilter(IList<Type> typeList, bool inverted = false)
        {
            _types = typeList.ToList();
            _inverted = inverted;
        }

        internal override bool Passes(Element element) => _types.Any(t => t.IsInstanceOfType(element)) != _inverted;
    }

    public class LogicalAndFilter : ElementFilter
    {
        private readonly ElementFilter[] _filters;

        public LogicalAndFilter(ElementFilter filter1, ElementFilter filter2)
        {
            _filters = new[] { filter1, filter2 };
        }

        internal override bool Passes(Element element) => _filters.All(f => f.Passes(element));
    }
}
