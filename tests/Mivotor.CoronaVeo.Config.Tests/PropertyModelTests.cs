using System.ComponentModel;
using Xunit;

namespace Mivotor.CoronaVeo.Config.Tests
{
    public class PropertyModelTests
    {
        /// <summary>
        /// Factor resets to 1.0. Type is marked read-only. Unit has neither a default nor the flag.
        /// </summary>
        static PropertyRepository Repository()
        {
            var repository = new PropertyRepository();
            repository.Properties.Add(new PropertyData("Factor", typeof(double), "factor", 1.0));
            repository.Properties.Add(new PropertyData("Type", typeof(string), null, "Reference", true));
            repository.Properties.Add(new PropertyData("Unit", typeof(string)));
            return repository;
        }

        [Fact]
        public void ValuesGetSetAndResetThroughTheDescriptors()
        {
            PropertyRepository repository = Repository();
            PropertyDescriptor factor = TypeDescriptor.GetProperties(repository)["Factor"];
            Assert.Equal(typeof(double), factor.PropertyType);
            // A property can be reset only while its value differs from its default.
            Assert.False(factor.CanResetValue(repository));
            factor.SetValue(repository, 2.5);
            Assert.Equal(2.5, repository.FindProperty("Factor").Value);
            Assert.True(factor.CanResetValue(repository));
            Assert.True(factor.ShouldSerializeValue(repository));
            factor.ResetValue(repository);
            Assert.Equal(1.0, factor.GetValue(repository));
            // Unit has no default, so it can never be reset.
            Assert.False(TypeDescriptor.GetProperties(repository)["Unit"].CanResetValue(repository));
        }

        [Fact]
        public void AReadOnlyTypeShowsItsResourceAndAnUnknownOneItsValue()
        {
            PropertyRepository repository = Repository();
            PropertyDescriptor type = TypeDescriptor.GetProperties(repository)["Type"];
            Assert.True(type.Attributes.Contains(ReadOnlyAttribute.Yes));
            repository.FindProperty("Type").Value = "Measurement";
            Assert.Equal("Measurement", type.GetValue(repository));
            repository.FindProperty("Type").Value = "Custom";
            // A value without a known resource is shown as it stands.
            Assert.Equal("Custom", type.GetValue(repository));
        }

        [Fact]
        public void HardwareIsTheSameByAddress()
        {
            // Equality compares only the address; serial and type do not count.
            Assert.Equal(new Hardware("USB1", "A", "CoronaVeoRS"), new Hardware("USB1", "B", "CoronaVeoSD"));
            Assert.NotEqual(new Hardware("USB1", "A", "CoronaVeoRS"), new Hardware("USB2", "A", "CoronaVeoRS"));
        }
    }
}
