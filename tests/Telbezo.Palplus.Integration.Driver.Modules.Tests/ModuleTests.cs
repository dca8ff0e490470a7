namespace ModuleTests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Telbezo.Palplus.Integration.Driver.Entities;
    using Telbezo.Palplus.Integration.Driver.Implementation.Objects.Definitions;
    using Telbezo.Palplus.Integration.Driver.Implementation.Objects.Modules;
    using Telbezo.Palplus.Integration.Driver.Modules;
    using Xunit;

    public class ModuleTests
    {
        /// <summary>
        /// Found by reflection, so a new DynamicModule subclass joins every test below and changes
        /// the counts asserted there.
        /// </summary>
        private static readonly Type[] ModuleTypes = typeof(DynamicModule).Assembly.GetTypes()
            .Where(t => t.IsSubclassOf(typeof(DynamicModule))).ToArray();

        public static IEnumerable<object[]> IdAndOffsetTypes()
        {
            // The gripper adapter is left out because its own tests cover it. The theory runs on
            // every other module type.
            return ModuleTypes.Where(t => t != typeof(GenericGripperAdapterType)).Select(t => new object[] { t.Name });
        }

        private static string TypeNameOf(Type type)
        {
            // Each module type exposes a public static TypeName, which GetValue(null, null) reads
            // without an instance. A type without it throws a NullReferenceException here.
            return (string)type.GetProperty("TypeName", BindingFlags.Public | BindingFlags.Static).GetValue(null, null);
        }

        private static object Read(object module, string property)
        {
            return module.GetType().GetProperty(property).GetValue(module, null);
        }

        private static GenericGripperAdapterType Gripper(params object[] keyValues)
        {
            var values = new Dictionary<string, object>();
            // Arguments come as name, value pairs. An odd count throws on the last name, and a
            // repeated name keeps its last value.
            for (int i = 0; i < keyValues.Length; i += 2) { values[(string)keyValues[i]] = keyValues[i + 1]; }
            return (GenericGripperAdapterType)DynamicModule.Create(GenericGripperAdapterType.TypeName, values);
        }

        [Theory]
        [MemberData(nameof(IdAndOffsetTypes))]
        public void IdAndOffset_ReadTypedAndNullWhenUnset(string name)
        {
            Type type = ModuleTypes.Single(t => t.Name == name);
            var offset = new EuclideanVector(1.5, -2, 40);
            // The offset must come back as the same instance (Assert.Same), not an equal copy.
            var module = DynamicModule.Create(TypeNameOf(type), new Dictionary<string, object> { { "Id", 3 }, { "Offset", offset } });
            Assert.IsType(type, module);
            Assert.Equal(3, Read(module, "Id"));
            Assert.Same(offset, Read(module, "Offset"));
            // With an empty dictionary, unset properties read null rather than a default.
            var empty = DynamicModule.Create(TypeNameOf(type), new Dictionary<string, object>());
            Assert.Null(Read(empty, "Id"));
            Assert.Null(Read(empty, "Offset"));
        }

        [Fact]
        public void IdAndOffset_CoverFifteenTypes()
        {
            // Sixteen module types minus the gripper adapter. Keep this in step with the count in
            // TypeName_EqualsAttributeKeyAndCreatesThatType.
            Assert.Equal(15, IdAndOffsetTypes().Count());
        }

        [Fact]
        public void GripperAdapter_ReadsEveryParameter()
        {
            var offset = new EuclideanVector(0, 0, 12);
            var rest = new Quantity(2.5, "mm");
            var force = new Quantity(15, "N");
            var g = Gripper("IsImmutable", true, "IsEmbeddedResource", false, "Offset", offset, "RestDistance", rest,
                "PreloadDistance", new Quantity(1, "mm"), "MagneticAttachment", true, "DefaultGrabDistance", new Quantity(8, "mm"),
                "DefaultGripForce", force, "DefaultGripDirection", 1, "DefaultRelReleaseDistance", new Quantity(0.5, "mm"),
                "TeachingAllowed", false);
            Assert.True(g.IsImmutable.Value);
            Assert.False(g.IsEmbeddedResource.Value);
            Assert.Same(offset, g.Offset);
            Assert.Same(rest, g.RestDistance);
            Assert.Equal(1, g.PreloadDistance.Value);
            Assert.True(g.MagneticAttachment.Value);
            // Value and unit are joined by one space: 8 and "mm" give "8 mm".
            Assert.Equal("8 mm", g.DefaultGrabDistance.ToString());
            Assert.Same(force, g.DefaultGripForce);
            Assert.Equal(1, g.DefaultGripDirection);
            // A stored 1 maps to Outward. GripDirectionEnum_InwardUnsetAndUnknown covers 0, unset
            // and unknown numbers.
            Assert.Equal(GenericGripperAdapterType.DefaultGripDirectionOptions.Outward, g.DefaultGripDirection_Enum);
            Assert.Equal(0.5, g.DefaultRelReleaseDistance.Value);
            Assert.False(g.TeachingAllowed.Value);
        }

        [Fact]
        public void GripperAdapter_UnsetReadsNull()
        {
            var g = Gripper("TeachingAllowed", true);
            Assert.True(g.TeachingAllowed.Value);
            Assert.Null(g.IsImmutable);
            Assert.Null(g.MagneticAttachment);
            Assert.Null(g.Offset);
            Assert.Null(g.RestDistance);
            Assert.Null(g.DefaultGripForce);
            Assert.Null(g.DefaultGripDirection);
        }

        [Fact]
        public void TypeName_EqualsAttributeKeyAndCreatesThatType()
        {
            // This is a fixed count, so adding or removing a module type means updating it and the
            // fifteen above.
            Assert.Equal(16, ModuleTypes.Length);
            foreach (Type type in ModuleTypes)
            {
                var attribute = (DriverModelObjectAttribute)Attribute.GetCustomAttribute(type, typeof(DriverModelObjectAttribute));
                Assert.Equal(DriverModelObjectType.DamtecModule, attribute.Type);
                Assert.Equal(attribute.DescriptionKey, TypeNameOf(type));
                // A null parameter dictionary is accepted and still yields the typed module.
                Assert.IsType(type, DynamicModule.Create(TypeNameOf(type), null));
            }
        }

        // --- rules and error paths ---

        [Fact]
        public void Create_UnknownTypeNameIsRefused()
        {
            // The class name is not its TypeName key. Create refuses it and names the typeName
            // parameter.
            var e = Assert.Throws<ArgumentException>(() => DynamicModule.Create("NeedleGuideTypeMagn2mL", null));
            Assert.Equal("typeName", e.ParamName);
        }

        [Fact]
        public void ValueOfAnotherType_ReadsNull()
        {
            // Values of the wrong runtime type, a string Id and a Quantity offset, read null
            // instead of throwing or converting.
            var module = (NeedleGuideTypeMagn2mL)DynamicModule.Create(NeedleGuideTypeMagn2mL.TypeName,
                new Dictionary<string, object> { { "Id", "3" }, { "Offset", new Quantity(1, "mm") } });
            Assert.Null(module.Id);
            Assert.Null(module.Offset);
            // The same rule holds for the gripper: an int distance and a string flag are not
            // converted.
            Assert.Null(Gripper("RestDistance", 3, "IsImmutable", "true").RestDistance);
        }

        [Fact]
        public void GripDirectionEnum_InwardUnsetAndUnknown()
        {
            Assert.Equal(GenericGripperAdapterType.DefaultGripDirectionOptions.Inward, Gripper("DefaultGripDirection", 0).DefaultGripDirection_Enum);
            // When DefaultGripDirection is unset, the enum property throws ArgumentException
            // instead of returning null.
            Assert.Throws<ArgumentException>(() => Gripper().DefaultGripDirection_Enum);
            // Unknown numbers are not refused: 2 becomes an enum value with no name.
            Assert.Equal((GenericGripperAdapterType.DefaultGripDirectionOptions)2, Gripper("DefaultGripDirection", 2).DefaultGripDirection_Enum);
        }
    }
}
