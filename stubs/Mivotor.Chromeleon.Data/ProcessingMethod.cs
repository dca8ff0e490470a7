// Stand-in for the data layer's processing method (Mivotor.Chromeleon.Data): components with
// retention windows, detection settings, title, custom columns of the component table.
using System;
using System.Collections;
using System.Collections.Generic;
using Mivotor.Chromeleon.Common.DataTypes;

namespace Mivotor.Chromeleon.Data
{
    public enum ComponentType { Target, InternalStandard, Group, UnidentifiedPeak }
    public enum WindowInterpretation { Absolute, Relative, Expression }
    public enum ComponentMatch { Nearest, Greatest, First, Last, All }

    public enum DetectionParameterName
    {
        Unknown, Noise, Drift, MinAreaInt, MinHeight, Shoulders, Suspend, TDVal, Integrate, RangeStart, RangeEnd, Negative
    }

    public class ProcessingMethod : DataItem
    {
        public ProcessingMethod() : this(string.Empty) { }

        public ProcessingMethod(string name) : base(name)
        {
            Components = new ComponentCollection();
        }

        /// <summary>Creates the method as a processing method of the sequence.</summary>
        public ProcessingMethod(string name, ISequence parent) : this(name)
        {
            parent?.ProcessingMethods.Add(this);
        }

        public StringValue Title { get; } = new StringValue();
        public ComponentCollection Components { get; }
        public IList<DetectionSetting> DetectionSettings { get; } = new List<DetectionSetting>();
    }

    public class DetectionSetting
    {
        public StringValue Channel { get; } = new StringValue();
        public DetectionParameterName ParameterName { get; set; }
        public INumericValue ParameterValue { get; set; }
        public NumericValue RetentionTime { get; } = new NumericValue();
    }

    public class RetentionSettings
    {
        public NumericValue Time { get; } = new NumericValue();
    }

    public class WindowSettings
    {
        public NumericValue Width { get; } = new NumericValue();
        public WindowInterpretation Interpretation { get; set; }
        public ComponentMatch ComponentMatch { get; set; }
    }

    public class ReferenceSpectrumSettings
    {
        public ILibrarySpectrum ReferenceSpectrum { get; set; }
    }

    public interface IComponent
    {
        string Name { get; }
        ComponentType ComponentType { get; set; }
        StringValue Channel { get; }
        RetentionSettings Retention { get; }
        StringValue Comment { get; }
        WindowSettings Window { get; }
        ReferenceSpectrumSettings ReferenceSpectrumSettings { get; }
        ICustomFieldValueCollection CustomFieldValues { get; }
    }

    public class ComponentCollection : IEnumerable<IComponent>
    {
        readonly List<IComponent> m_Items = new List<IComponent>();

        /// <summary>The custom columns of the component table.</summary>
        public ICustomFieldCollection CustomFieldCollection { get; } = new CustomFieldCollection();

        public int Count => m_Items.Count;

        /// <summary>A new component with the table's custom columns; it joins the table by Add.</summary>
        public IComponent CreateComponent(string name)
        {
            return new Component(name, this);
        }

        public void Add(IComponent component)
        {
            if (m_Items.Exists(c => string.Equals(c.Name, component.Name, StringComparison.OrdinalIgnoreCase)))
                throw new ArgumentException("A component named '" + component.Name + "' exists already.");
            m_Items.Add(component);
        }

        public IEnumerator<IComponent> GetEnumerator() => m_Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        class Component : IComponent
        {
            public Component(string name, ComponentCollection owner)
            {
                Name = name;
                CustomFieldValues = new CustomFieldValueCollection(() => owner.CustomFieldCollection);
            }

            public string Name { get; }
            public ComponentType ComponentType { get; set; }
            public StringValue Channel { get; } = new StringValue();
            public RetentionSettings Retention { get; } = new RetentionSettings();
            public StringValue Comment { get; } = new StringValue();
            public WindowSettings Window { get; } = new WindowSettings();
            public ReferenceSpectrumSettings ReferenceSpectrumSettings { get; } = new ReferenceSpectrumSettings();
            public ICustomFieldValueCollection CustomFieldValues { get; }
        }
    }
}
