// Stand-in for the Revit API (RevitAPI.dll), written for this project: not Autodesk's code.
// Electrical settings: wire materials, temperature ratings, insulation and wire types are elements of the document;
// their lists of sizes and factors are kept in string parameters ("a:b;c:d").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.Revit.DB.Electrical
{
    public enum NeutralMode
    {
        ReducedNeutral,
        FullNeutral
    }

    public class ConduitType : ElementType { internal ConduitType() { } }

    public class CableTrayType : ElementType { internal CableTrayType() { } }

    public class WireConduitType : ElementType { internal WireConduitType() { } }

    public class WireSize
    {
        internal WireSize(string size, int ampacity, double diameter)
        {
            Size = size;
            Ampacity = ampacity;
            Diameter = diameter;
        }

        public string Size { get; }

        public int Ampacity { get; }

        public double Diameter { get; }
    }

    public class CorrectionFactor
    {
        internal CorrectionFactor(double temperature, double factor)
        {
            Temperature = temperature;
            Factor = factor;
        }

        public double Temperature { get; }

        public double Factor { get; }
    }

    public class GroundConductorSize
    {
        internal GroundConductorSize(int ampacity, string conductorSize)
        {
            Ampacity = ampacity;
            ConductorSize = conductorSize;
        }

        public int Ampacity { get; }

        public string ConductorSize { get; }
    }

    /// <summary>
    /// A set of electrical items, walked with foreach or with its iterators.
    /// </summary>
    public class ElectricalSet<T> : IEnumerable
    {
        internal readonly List<T> Items;

        internal ElectricalSet(IEnumerable<T> items)
        {
            Items = items.ToList();
        }

        public int Size => Items.Count;

        public bool IsEmpty => Items.Count == 0;

        public IEnumerator GetEnumerator() => Items.GetEnumerator();
    }

    public class ElectricalSetIterator<T>
    {
        private readonly List<T> _items;
        private int _index = -1;

        internal ElectricalSetIterator(IEnumerable<T> items)
        {
            _items = items.ToList();
        }

        public bool MoveNext() => ++_index < _items.Count;

        public void Reset() => _index = -1;

        public object Current => _items[_index];
    }

    public class WireSizeSet : ElectricalSet<WireSize> { internal WireSizeSet(IEnumerable<WireSize> items) : base(items) { } }

    public class CorrectionFactorSet : ElectricalSet<CorrectionFactor> { internal CorrectionFactorSet(IEnumerable<CorrectionFactor> items) : base(items) { } }

    public class InsulationTypeSet : ElectricalSet<InsulationType>
    {
        internal InsulationTypeSet(IEnumerable<InsulationType> items) : base(items) { }

        public InsulationTypeSetIterator ForwardIterator() => new InsulationTypeSetIterator(Items);
    }

    public class InsulationTypeSetIterator : ElectricalSetIterator<InsulationType> { internal InsulationTypeSetIterator(IEnumerable<InsulationType> items) : base(items) { } }

    public class TemperatureRatingTypeSet : ElectricalSet<TemperatureRatingType> { internal TemperatureRatingTypeSet(IEnumerable<TemperatureRatingType> items) : base(items) { } }

    public class WireConduitTypeSet : ElectricalSet<WireConduitType> { internal WireConduitTypeSet(IEnumerable<WireConduitType> items) : base(items) { } }

    public class WireMaterialTypeSet : ElectricalSet<WireMaterialType>
    {
        internal WireMaterialTypeSet(IEnumerable<WireMaterialType> items) : base(items) { }

        public WireMaterialTypeSetIterator ForwardIterator() => new WireMaterialTypeSetIterator(Items);
    }

    public class WireMaterialTypeSetIterator : ElectricalSetIterator<WireMaterialType> { internal WireMaterialTypeSetIterator(IEnumerable<WireMaterialType> items) : base(items) { } }

    public class GroundConductorSizeSet : ElectricalSet<GroundConductorSize>
    {
        internal GroundConductorSizeSet(IEnumerable<GroundConductorSize> items) : base(items) { }

        public GroundConductorSizeSetIterator ForwardIterator() => new GroundConductorSizeSetIterator(Items);

        public GroundConductorSizeSetIterator ReverseIterator() => new GroundConductorSizeSetIterator(Enumerable.Reverse(Items));
    }

    public class GroundConductorSizeSetIterator : ElectricalSetIterator<GroundConductorSize> { internal GroundConductorSizeSetIterator(IEnumerable<GroundConductorSize> items) : base(items) { } }

    internal static class ListParameter
    {
        internal static List<string[]> Read(Element element, string name) =>
            (element.Get<string>(name) ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(i => i.Split(':')).ToList();

        internal static void Write(Element element, string name, IEnumerable<string[]> items) =>
            element.Set(name, string.Join(";", items.Select(i => string.Join(":", i))));

        internal static string Text(double value) => value.ToString("R", CultureInfo.InvariantCulture);

        internal static double Number(string text) => double.Parse(text, CultureInfo.InvariantCulture);
    }

    public class ElectricalSetting
    {
        private readonly Document _document;

        internal ElectricalSetting(Document document)
        {
            _document = document;
        }

        public WireMaterialTypeSet WireMaterialTypes => new WireMaterialTypeSet(_document.Elements.OfType<WireMaterialType>());

        public WireConduitTypeSet WireConduitTypes => new WireConduitTypeSet(_document.Elements.OfType<WireConduitType>());

        /// <summary>
        /// A new wire material, with the temperature ratings and ground conductor sizes of the base material.
        /// </summary>
        public WireMaterialType AddWireMaterialType(string name, WireMaterialType baseMaterial)
        {
            var material = (WireMaterialType)baseMaterial.CopyInto(_document);
            material.Name = name;
            foreach (TemperatureRatingType rating in baseMaterial.TemperatureRatings)
            {
                material.AddTemperatureRatingType(rating.Name, rating);
            }
            return material;
        }

        public WireType AddWireType(string name, WireMaterialType materialType, TemperatureRatingType temperatureRating, InsulationType insulation, WireSize maxSize,
            double neutralMultiplier, bool neutralRequired, NeutralMode neutralMode, WireConduitType conduit)
        {
            var wire = (WireType)_document.Add(new WireType());
            wire.Name = name;
            wire.SetRef("WireMaterial", materialType.Id);
            wire.SetRef("TemperatureRating", temperatureRating.Id);
            wire.SetRef("Insulation", insulation.Id);
            wire.SetRef("Conduit", conduit.Id);
            wire.Set("MaxSize", maxSize.Size);
            wire.Set("NeutralMultiplier", neutralMultiplier);
            wire.Set("NeutralRequired", neutralRequired);
            wire.Set("NeutralMode", neutralMode);
            return wire;
        }
    }

    public class WireMaterialType : ElementType
    {
        internal WireMaterialType()
        {
        }

        public TemperatureRatingTypeSet TemperatureRatings => new TemperatureRatingTypeSet(Document.Elements.OfType<TemperatureRatingType>().Where(t => t.GetRef("WireMaterial") == Id));

        public GroundConductorSizeSet GroundConductorSizes => new GroundConductorSizeSet(ListParameter.Read(this, nameof(GroundConductorSizes)).Select(i => new GroundConductorSize(int.Parse(i[0], CultureInfo.InvariantCulture), i[1])));

        public TemperatureRatingType TemperatureExists(TemperatureRatingType temperatureRating) =>
            TemperatureRatings.Items.FirstOrDefault(t => t.Name == temperatureRating.Name);

        /// <summary>
        /// A new temperature rating of this material, with the wire sizes, correction factors and insulation types of
        /// the base rating.
        /// </summary>
        public TemperatureRatingType AddTemperatureRatingType(string name, TemperatureRatingType baseTemperatureRating)
        {
            var rating = (TemperatureRatingType)baseTemperatureRating.CopyInto(Document);
            rating.Name = name;
            rating.SetRef("WireMaterial", Id);
            return rating;
        }

        public void RemoveTemperatureRatingType(TemperatureRatingType temperatureRating)
        {
            if (temperatureRating.IsInUse) { throw new InvalidOperationException("The temperature rating is in use."); }
            Document.Delete(temperatureRating.Id);
        }

        public void AddGroundConductorSize(int ampacity, string conductorSize) =>
            ListParameter.Write(this, nameof(GroundConductorSizes), ListParameter.Read(this, nameof(GroundConductorSizes)).Concat(new[] { new[] { ampacity.ToString(CultureInfo.InvariantCulture), conductorSize } }));

        public void RemoveGroundConductorSize(GroundConductorSize conductorSize) =>
            ListParameter.Write(this, nameof(GroundConductorSizes), ListParameter.Read(this, nameof(GroundConductorSizes)).Where(i => !(i[0] == conductorSize.Ampacity.ToString(CultureInfo.InvariantCulture) && i[1] == conductorSize.ConductorSize)));
    }

    public class TemperatureRatingType : ElementType
    {
        internal TemperatureRatingType()
        {
        }

        public WireSizeSet WireSizes => new WireSizeSet(ListParameter.Read(this, nameof(WireSizes)).Select(i => new WireSize(i[0], int.Parse(i[1], CultureInfo.InvariantCulture), ListParameter.Number(i[2]))));

        public CorrectionFactorSet CorrectionFactors => new CorrectionFactorSet(ListParameter.Read(this, nameof(CorrectionFactors)).Select(i => new CorrectionFactor(ListParameter.Number(i[0]), ListParameter.Number(i[1]))));

        public InsulationTypeSet InsulationTypes => new InsulationTypeSet(ListParameter.Read(this, nameof(InsulationTypes)).Select(i => Document.GetElement(new ElementId(int.Parse(i[0], CultureInfo.InvariantCulture)))).OfType<InsulationType>());

        public bool IsInUse => Document.Elements.OfType<WireType>().Any(w => w.GetRef("TemperatureRating") == Id);

        public bool CanBeDeleted => !IsInUse;

        public WireSize AddWireSize(string size, int ampacity, double diameter)
        {
            ListParameter.Write(this, nameof(WireSizes), ListParameter.Read(this, nameof(WireSizes)).Concat(new[] { new[] { size, ampacity.ToString(CultureInfo.InvariantCulture), ListParameter.Text(diameter) } }));
            return new WireSize(size, ampacity, diameter);
        }

        public void RemoveWireSize(WireSize wireSize) =>
            ListParameter.Write(this, nameof(WireSizes), ListParameter.Read(this, nameof(WireSizes)).Where(i => i[0] != wireSize.Size));

        public CorrectionFactor AddCorrectionFactor(double temperature, double factor)
        {
            ListParameter.Write(this, nameof(CorrectionFactors), ListParameter.Read(this, nameof(CorrectionFactors)).Concat(new[] { new[] { ListParameter.Text(temperature), ListParameter.Text(factor) } }));
            return new CorrectionFactor(temperature, factor);
        }

        public void RemoveCorrectionFactor(CorrectionFactor correctionFactor) =>
            ListParameter.Write(this, nameof(CorrectionFactors), ListParameter.Read(this, nameof(CorrectionFactors)).Where(i => ListParameter.Number(i[0]) != correctionFactor.Temperature));

        public bool IsInsulationInValidTypes(string name) => InsulationTypes.Items.Any(i => i.Name == name);

        /// <summary>
        /// Adds the document's insulation type of that name (made when there is none) to the rating's valid types.
        /// </summary>
        public InsulationType AddInsulationType(string name)
        {
            var insulation = Document.Elements.OfType<InsulationType>().FirstOrDefault(i => i.Name == name);
            if (insulation == null)
            {
                insulation = (InsulationType)Document.Add(new InsulationType());
                insulation.Name = name;
            }
            ListParameter.Write(this, nameof(InsulationTypes), ListParameter.Read(this, nameof(InsulationTypes)).Concat(new[] { new[] { insulation.Id.ToString() } }));
            return insulation;
        }

        public void RemoveInsulationType(InsulationType insulationType) =>
            ListParameter.Write(this, nameof(InsulationTypes), ListParameter.Read(this, nameof(InsulationTypes)).Where(i => i[0] != insulationType.Id.ToString()));
    }

    public class InsulationType : ElementType
    {
        internal InsulationType()
        {
        }

        public bool IsInUse => Document.Elements.OfType<WireType>().Any(w => w.GetRef("Insulation") == Id);

        public bool CanBeDeleted => !IsInUse;
    }

    public class WireType : ElementType
    {
        internal WireType()
        {
        }

        public WireMaterialType WireMaterial => Document.GetElement(GetRef(nameof(WireMaterial))) as WireMaterialType;

        public TemperatureRatingType TemperatureRating => Document.GetElement(GetRef(nameof(TemperatureRating))) as TemperatureRatingType;

        public InsulationType Insulation => Document.GetElement(GetRef(nameof(Insulation))) as InsulationType;

        public WireConduitType Conduit => Document.GetElement(GetRef(nameof(Conduit))) as WireConduitType;

        public WireSize MaxSize => TemperatureRating?.WireSizes.Items.FirstOrDefault(s => s.Size == Get<string>(nameof(MaxSize)));

        public double NeutralMultiplier => Get<double>(nameof(NeutralMultiplier));

        public bool NeutralRequired => Get<bool>(nameof(NeutralRequired));

        public NeutralMode NeutralMode => Get<NeutralMode>(nameof(NeutralMode));
    }
}
