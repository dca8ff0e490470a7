using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using Mivotor.Chromeleon.Symbols;
using Mivotor.Chromeleon.DDK;

namespace Brimerel.GCMS.Chromeleon.Driver
{
    /// <summary>
    /// Base class for Chromeleon symbol tables (property and command containers).
    /// All symbols are stored in member fields (members, commands). 
    /// For subclasses find field customization functionality shown in all "Create..." methods.
    /// </summary>
    public abstract class SymbolTable
    {
        /// <summary>
        /// Symbols are not built here; a subclass has to call CreateSymbols with its DDK and
        /// device. Calling it a second time adds the same names again, and Dictionary.Add throws
        /// ArgumentException.
        /// </summary>
        public SymbolTable()
        {
        }

        // These events are raised by the OnXxx handlers after the mapped driver
        // methods have been called. Override the OnXxx handlers to modify
        // this behaviour.
        public event SetRampEventHandler PreflightSetRamp;
        public event SetRampEventHandler SetRamp;
        public event SetPropertyEventHandler PreflightSetProperty;
        public event SetPropertyEventHandler SetProperty;
        public event CommandEventHandler PreflightCommand;
        public event CommandEventHandler Command;

        // ------------------------------------------------------------------
        // Protected utility functions
        // ------------------------------------------------------------------

        /// <summary>
        /// Get custom attribute of specific type for a call provider.
        /// To customize property/command/parameter creation please check code in "Create..." functions.
        /// </summary>
        /// <typeparam name="T">
        /// Type of attribute to get.
        /// </typeparam>
        /// <param name="provider">
        /// Provider object to be inspected. For example, see parameter methods of ICustomAttributeProvider interface.
        /// </param>
        /// <param name="inherit">
        /// For accepted values see parameter methods of ICustomAttributeProvider interface.
        /// </param>
        /// <returns>
        /// If one is found, instance of attribute specified by type. Otherwise, null.
        /// </returns>
        protected static T GetCustomAttribute<T>
        (
            ICustomAttributeProvider provider,
            bool inherit
        )
            where T : Attribute
        {
            // GetCustomAttributes returns instances of T and of types derived from T. When more
            // than one matches, only the first is used, and that order is not defined.
            object[] attrs = provider.GetCustomAttributes(typeof(T), inherit);

            if (attrs.Length == 0)
                return null;
            else
                return (T)attrs[0];
        }

        /// <summary>
        /// Returns string resource from resource files for a given assembly.
        /// </summary>
        /// <param name="baseName">
        /// Resources base name.
        /// </param>
        /// <param name="assembly">
        /// Assembly location.
        /// </param>
        /// <param name="name">
        /// Resource id/name.
        /// </param>
        /// <returns>
        /// Localized resource string, or null if one cannot be found.
        /// </returns>
        protected static string GetStringResource
        (
            string baseName,
            Assembly assembly,
            string name
        )
        {
            if (string.IsNullOrEmpty(name))
                return null;

            // A new ResourceManager is created on every call. GetString(name) resolves against the
            // current UI culture and falls back to the neutral resources.
            return new ResourceManager(baseName, assembly).GetString(name);
        }

        /// <summary>
        /// Returns string resource from resource files for assembly where a given type is declared.
        /// </summary>
        /// <param name="type">
        /// Type which declares resource.
        /// </param>
        /// <param name="name">
        /// Resource id/name.
        /// </param>
        /// <returns>
        /// Localized resource string. If one cannot be found, returns the provided symbol name (in english).
        /// In case symbol name is not specified at all, returns null.
        /// </returns>
        protected static string GetStringResource
        (
            Type type,
            string name
        )
        {
            if (string.IsNullOrEmpty(name))
                return null;

            // The resource base name is the declaring type's namespace plus
            // ".Properties.Resources", looked up in the assembly that declares the type. For
            // namespace A.B that is "A.B.Properties.Resources".
            string str = GetStringResource((type.Namespace + ".Properties.Resources"), type.Assembly, name);

            // A missing or empty resource falls back to the key itself, so an untranslated key
            // shows up as the display text.
            return (string.IsNullOrEmpty(str) ? name : str);
        }

        /// <summary>
        /// Returns string resource from resource files. 
        /// </summary>
        /// <param name="info">
        /// Property/method/parameter info object.
        /// </param>
        /// <param name="name">
        /// Resource id/name.
        /// </param>
        /// <returns>
        /// Localized resource string. If one cannot be found, returns the provided name; null if no name is given.
        /// </returns>
        protected static string GetStringResource
        (
            MemberInfo info,
            string name
        )
        {
            // Same rule: the declaring type, not the runtime type, selects the resource set.
            return GetStringResource(info.DeclaringType, name);
        }

        /// <summary>
        /// Returns string resource from resource files. 
        /// </summary>
        /// <param name="info">
        /// Property/method/parameter info object.
        /// </param>
        /// <param name="name">
        /// Resource id/name.
        /// </param>
        /// <returns>
        /// Localized resource string. If one cannot be found, returns the provided name; null if no name is given.
        /// </returns>
        protected static string GetStringResource
        (
            ParameterInfo info,
            string name
        )
        {
            // Uses the type that declares the method. A parameter of an inherited method therefore
            // gets its texts from the base class's assembly and namespace, not from the subclass.
            return GetStringResource(info.Member.DeclaringType, name);
        }

        /// <summary>
        /// Method used to create symbol table.
        /// This method iterates over class methods and properties to search for [Command] or [Property]
        /// attribute.
        /// If one is found then command or property is created.
        /// 
        /// To include a CM property or command in a symbol table, wrap a .NET property or method
        /// with the [Command] or [Property] attribute.
        /// 
        /// To exclude a CM property or command from a symbol table, exclude the .NET property or method.
        /// </summary>
        /// <param name="ddk">DDK</param>
        /// <param name="device">IDevice</param>
        protected void CreateSymbols
        (
            IDDK ddk,
            IDevice device
        )
        {
            Type type = GetType();

            // GetType() returns the runtime subclass, so its public instance methods, including
            // inherited ones, are scanned. Non-public members are never picked up.
            foreach (MethodInfo mi in type.GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                // A method may carry both a command marker and a send-property marker, and each is
                // handled on its own. The send-property entry is not filtered by QueryAddCommand.
                CommandAttribute ca = GetCustomAttribute<CommandAttribute>(mi, true);
                SendPropertyAttribute sa = GetCustomAttribute<SendPropertyAttribute>(mi, true);

                if (ca != null && QueryAddCommand(mi.Name))
                {
                    CommandInfo info = CreateCommand(device, ddk, ca, mi);
                    // Keyed by the command name from GetName, which may be a custom name.
                    // Dictionary.Add throws ArgumentException on a duplicate, for example two
                    // overloads both marked as commands under the same name.
                    m_commands.Add(
                        info.Command.Name,
                        info);
                }

                if (sa != null)
                {
                    SendPropertyInfo info = CreateSendProperty(device, ddk, sa, mi);
                    // The key is the property name given in the attribute, not the method name.
                    // OnSetProperty looks it up by args.Property.Name, so the two must match
                    // exactly, since the dictionary comparison is case-sensitive. Registering does
                    // not check that such a property exists.
                    m_sendProps.Add(
                        info.PropertyName,
                        info);
                }
            }

            foreach (PropertyInfo pi in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Lookup by the base PropertyAttribute type also returns derived markers such as
                // IntPropertyAttribute, which CreateProperty then tells apart.
                PropertyAttribute pa = GetCustomAttribute<PropertyAttribute>(pi, true);

                if (pa != null && QueryAddProperty(pi.Name))
                {
                    IProperty prop = CreateProperty(device, ddk, pa, pi);
                    // For standard properties the name comes from the DDK, not from the attribute,
                    // and that name is the key used by GetProperty and HasProperty.
                    m_properties.Add(
                        prop.Name,
                        prop);
                }
            }
        }

        /// <summary>
        /// Query if command with a given name was added.
        /// </summary>
        /// <param name="name">
        /// Command name. e.g. GetSomething for property <code>public int Something {get;}</code>.
        /// </param>
        protected bool HasCommand
        (
            string name
        )
        {
            return m_commands.ContainsKey(name);
        }

        /// <summary>
        /// Query if property with a given name was added.
        /// </summary>
        /// <param name="name">
        /// Property name.
        /// </param>
        protected bool HasProperty
        (
            string name
        )
        {
            return m_properties.ContainsKey(name);
        }

        /// <summary>
        /// Query if a property mapped to a SendProperty command implementation method with a given name was added.
        /// </summary>
        /// <param name="name">
        /// Property name.
        /// </param>
        protected bool HasSendPropertyHandler
        (
            string name
        )
        {
            return m_sendProps.ContainsKey(name);
        }

        /// <summary>
        /// Retrieve property object specified by name.
        /// </summary>
        /// <param name="name">Property name</param>
        /// <returns>Property object</returns>
        protected T GetProperty<T>
        (
            string name
        )
            where T : class, IProperty
        {
            IProperty prop;

            if (!m_properties.TryGetValue(name, out prop))
                return null;

            // The "as T" cast yields null when the stored property is of another type, so callers
            // cannot tell a missing name from a type mismatch.
            return prop as T;
        }

        /// <summary>
        /// Retrieve bool property value specified by name.
        /// </summary>
        /// <param name="name">Property name</param>
        /// <returns>Property value</returns>
        protected bool? GetBoolProperty
        (
            string name
        )
        {
            // Bool properties are stored as IIntProperty, so the int value is read and compared
            // with 0.
            int? value = GetProperty<IIntProperty>(name).Value;
            return value == null ? (bool?)null : (value.Value != 0);
        }

        /// <summary>
        /// Retrieve int property value specified by name.
        /// </summary>
        /// <param name="name">Property name</param>
        /// <returns>Property value</returns>
        protected int? GetIntProperty
        (
            string name
        )
        {
            return GetProperty<IIntProperty>(name).Value;
        }

        /// <summary>
        /// Retrieve double property value specified by name.
        /// </summary>
        /// <param name="name">Property name</param>
        /// <returns>Property value</returns>
        protected double? GetDoubleProperty
        (
            string name
        )
        {
            return GetProperty<IDoubleProperty>(name).Value;
        }

        /// <summary>
        /// Retrieve string property value specified by name.
        /// </summary>
        /// <param name="name">Property name</param>
        /// <returns>Property value</returns>
        protected string GetStringProperty
        (
            string name
        )
        {
            return GetProperty<IStringProperty>(name).Value;
        }

        /// <summary>
        /// Update bool property state.
        /// </summary>
        /// <param name="name">Property name</param>
        /// <param name="value">New value</param>
        protected void UpdateProperty
        (
            string name,
            bool? value
        )
        {
            IIntProperty prop = GetProperty<IIntProperty>(name);
            // true maps to 1, false to 0 and null to null, matching how bool properties are stored
            // as int properties.
            int? intValue = value==null ? (int?)null : value.Value ? 1 : 0;
            // Update is only called when the value actually changes. Null equals null, and null
            // differs from any number. A missing name, or a property of another type, is silently
            // ignored.
            if (prop != null && prop.Value != intValue)
                prop.Update(intValue);
        }

        /// <summary>
        /// Update int property state.
        /// </summary>
        /// <param name="name">Property name</param>
        /// <param name="value">New value</param>
        protected void UpdateProperty
        (
            string name,
            int? value
        )
        {
            IIntProperty prop = GetProperty<IIntProperty>(name);
            if (prop != null && prop.Value != value)
                prop.Update(value);
        }

        /// <summary>
        /// Update double property state.
        /// </summary>
        /// <param name="name">Property name</param>
        /// <param name="value">New value</param>
        protected void UpdateProperty
        (
            string name,
            double? value
        )
        {
            IDoubleProperty prop = GetProperty<IDoubleProperty>(name);
            if (prop != null && prop.Value != value)
                prop.Update(value);
        }

        /// <summary>
        /// Update string property state.
        /// </summary>
        /// <param name="name">Property name</param>
        /// <param name="value">New value</param>
        protected void UpdateProperty
        (
            string name,
            string value
        )
        {
            IStringProperty prop = GetProperty<IStringProperty>(name);
            if (prop != null && prop.Value != value)
                prop.Update(value);
        }

        /// <summary>
        /// Function is called before commit of ramp values of a property.
        /// </summary>
        /// <param name="args">
        /// Event arguments.
        /// </param>
        /// <remarks>
        /// Do not change changed property(ies) programmatically as it causes problems with ramp whole binning.
        /// Moreover, do not call DelayedNotification/IntOrDeffered methods in this handler.
        /// Instead, put code in OnSetRamp handler described below.
        /// </remarks>
        protected virtual void OnPreflightSetRamp
        (
            SetRampEventArgs args
        )
        {
            if (PreflightSetRamp != null)
                PreflightSetRamp(args);
        }

        /// <summary>
        /// Function is called after commit of ramp event.
        /// </summary>
        /// <param name="args">
        /// Event arguments.
        /// </param>
        protected virtual void OnSetRamp
        (
            SetRampEventArgs args
        )
        {
            if (SetRamp != null)
                SetRamp(args);
        }

        /// <summary>
        /// Function is called before commit of property value.
        /// </summary>
        /// <param name="args">
        /// Event arguments.
        /// </param>
        protected virtual void OnPreflightSetProperty
        (
            SetPropertyEventArgs args
        )
        {
            // The mapped handler runs before the PreflightSetProperty subscribers; if it throws,
            // the event is not raised. A handler marked both Preflight and Execute is called once
            // in each phase, with that phase's arguments.
            if (HasSendPropertyHandler(args.Property.Name))
            {
                SendPropertyInfo info = GetSendPropertyHandler(args.Property.Name);
                if (info.Preflight)
                {
                    InvokeSendProperty(info, args);
                }
            }

            if (PreflightSetProperty != null)
                PreflightSetProperty(args);
        }

        /// <summary>
        /// Function is called after commit of property value.
        /// </summary>
        /// <param name="args">
        /// Event arguments.
        /// </param>
        protected virtual void OnSetProperty
        (
            SetPropertyEventArgs args
        )
        {
            // Same order as the preflight phase: the mapped handler first, then the SetProperty
            // subscribers.
            if (HasSendPropertyHandler(args.Property.Name))
            {
                SendPropertyInfo info = GetSendPropertyHandler(args.Property.Name);
                if (info.Execute)
                {
                    InvokeSendProperty(info, args);
                }
            }

            if (SetProperty != null)
                SetProperty(args);
        }

        /// <summary>
        /// Function is called before command execution.
        /// </summary>
        /// <param name="args">
        /// Event arguments.
        /// </param>
        protected virtual void OnPreflightCommand
        (
            CommandEventArgs args
        )
        {
            // The lookup uses the command's name. A name missing from m_commands makes the indexer
            // throw KeyNotFoundException.
            CommandInfo info = GetCommand(args.Command.Name);
            if (info.Preflight)
            {
                InvokeCommand(info, args);
            }

            if (PreflightCommand != null)
                PreflightCommand(args);
        }

        /// <summary>
        /// Function is called after command execution.
        /// </summary>
        /// <param name="args">
        /// Event arguments.
        /// </param>
        protected virtual void OnCommand
        (
            CommandEventArgs args
        )
        {
            // The mapped method runs first, so Command subscribers only see commands whose method
            // returned normally.
            CommandInfo info = GetCommand(args.Command.Name);
            if (info.Execute)
            {
                InvokeCommand(info, args);
            }

            if (Command != null)
                Command(args);
        }

        /// <summary>
        /// Called when a command name was found from reflection info. This gives subclasses a chance
        /// to filter-out certain commands; for example, if the subclass does not support given commands.
        /// </summary>
        /// <param name="name">
        /// SymbolName of the command found from reflection.
        /// </param>
        /// <returns>
        /// True if the command should be created, or <code>false</code> to reject it.
        /// </returns>
        protected virtual bool QueryAddCommand
        (
            string name
        )
        {
            return true;
        }

        /// <summary>
        /// Called when a property name was found from reflection info. This gives subclasses a chance
        /// to filter-out certain properties; for example, if the subclass does not support given properties.
        /// </summary>
        /// <param name="name">
        /// SymbolName of the property found from reflection.
        /// </param>
        /// <returns>
        /// True if the property should be created, or <code>false</code> to reject it.
        /// </returns>
        protected virtual bool QueryAddProperty
        (
            string name
        )
        {
            return true;
        }

        // ------------------------------------------------------------------
        // Controlled system internal interface
        // ------------------------------------------------------------------

        /// <summary>
        /// Retrieve command "descriptor" structure based on command name.
        /// </summary>
        /// <param name="name">Command name e.g. GetSomething for property Something.</param>
        /// <returns>Command descriptor (CommandInfo object)</returns>
        private CommandInfo GetCommand
        (
            string name
        )
        {
            return m_commands[name];
        }

        /// <summary>
        /// Retrieve send property "descriptor" structure based on property name.
        /// </summary>
        /// <param name="name">Property name.</param>
        /// <returns>Send property descriptor (SendPropertyInfo object)</returns>
        private SendPropertyInfo GetSendPropertyHandler
        (
            string name
        )
        {
            return m_sendProps[name];
        }
        // ------------------------------------------------------------------
        // Controlled system internal functions
        // ------------------------------------------------------------------

        /// <summary>
        /// Returns localized/custom object name if specified.
        /// </summary>
        /// <param name="info">
        /// Property/method/parameter info object.
        /// </param>
        /// <param name="attr">property/method/parameter Attribute (type determines if parameter attribute or property/method attribute)</param>
        /// <returns>Localized/custom object name if specified</returns>
        private string GetName
        (
            MemberInfo info,
            SymbolAttribute attr
        )
        {
            // The custom name is returned verbatim; unlike help text and units, it is not looked
            // up in resources.
            if (!string.IsNullOrEmpty(attr.NameOrResource))
            {
                return attr.NameOrResource;
            }
            else
            {
                return info.Name;
            }
        }

        /// <summary>
        /// Returns localized/custom object name if specified.
        /// </summary>
        /// <param name="info">
        /// Property/method/parameter info object.
        /// </param>
        /// <param name="attr">property/method/parameter Attribute (type determines if parameter attribute or property/method attribute)</param>
        /// <returns>Localized/custom object name if specified</returns>
        private string GetName
        (
            ParameterInfo info,
            SymbolAttribute attr
        )
        {
            if (!string.IsNullOrEmpty(attr.NameOrResource))
            {
                return attr.NameOrResource;
            }
            else
            {
                return info.Name;
            }
        }

        /// <summary>
        /// Initializes symbol from attribute object
        /// </summary>
        private void InitSymbol
        (
            ISymbol symbol,
            SymbolAttribute attr
        )
        {
            // Common flags shared by properties and commands, copied from the marker as given.
            symbol.AuditLevel = attr.AuditLevel;
            symbol.ImmediateNotReady = attr.ImmediateNotReady;
            symbol.ExcludeFromSymbolTable = attr.ExcludeFromSymbolTable;
        }

        // ------------------------------------------------------
        // Creators of type and object classes

        /// <summary>
        /// Creates int type and customizes it based on attribute parameter.
        /// </summary>
        /// <param name="ddk">DDK</param>
        /// <param name="attr">property/method/parameter Attribute (type determines if parameter attribute or property/method attribute)</param>
        /// <returns>Created type</returns>
        private ITypeInt CreateIntType
        (
            IDDK ddk,
            ITypeIntAttribute attr,
            Type declaringType
        )
        {
            ITypeInt instance = ddk.CreateInt(attr.Minimum, attr.Maximum);
            
            // An empty UnitResource leaves Unit null.
            instance.Unit = GetStringResource(declaringType, attr.UnitResource);
            instance.LegalValues = attr.LegalValues;

            if (attr.NamedValues != null)
            {
                // Named values are numbered by position: NamedValues {"Off", "On"} gives Off = 0
                // and On = 1. Each text is resolved through resources first.
                for (int i = 0; i < attr.NamedValues.Length; i++)
                {
                    string s = GetStringResource(declaringType, attr.NamedValues[i]);
                    instance.AddNamedValue(s, i);
                }
            }

            return instance;
        }

        /// <summary>
        /// Creates double type and customizes it based on attribute parameter.
        /// </summary>
        /// <param name="ddk">DDK</param>
        /// <param name="attr">property/method/parameter Attribute (type determines if parameter attribute or property/method attribute)</param>
        /// <returns>Created type</returns>
        private ITypeDouble CreateDoubleType
        (
            IDDK ddk,
            ITypeDoubleAttribute attr,
            Type declaringType
        )
        {
            ITypeDouble instance = ddk.CreateDouble(attr.Minimum, attr.Maximum, attr.Digits);

            instance.Unit = GetStringResource(declaringType, attr.UnitResource);
            instance.LegalValues = attr.LegalValues;

            return instance;
        }

        /// <summary>
        /// Creates string type and customizes it based on attribute parameter.
        /// </summary>
        /// <param name="ddk">DDK</param>
        /// <param name="attr">property/method/parameter Attribute (type determines if parameter attribute or property/method attribute)</param>
        /// <returns>Created type</returns>
        private ITypeString CreateStringType
        (
            IDDK ddk,
            ITypeStringAttribute attr
        )
        {
            ITypeString instance = ddk.CreateString(attr.Length);

            return instance;
        }

        /// <summary>
        /// Creates int property and customizes it based on attribute parameter.
        /// </summary>
        /// <param name="device">IDevice</param>
        /// <param name="ddk">DDK</param>
        /// <param name="attr">property/method/parameter Attribute (type determines if parameter attribute or property/method attribute)</param>
        /// <param name="info">property/method/parameter reflection info object</param>
        /// <returns>IIntProperty instance</returns>
        private IIntProperty CreateIntProperty
        (
            IDevice device,
            IDDK ddk,
            IntPropertyAttribute attr,
            PropertyInfo info
        )
        {
            ITypeInt type = CreateIntType(ddk, attr, info.DeclaringType);

            // A standard property takes only its type from the attribute; the custom name and help
            // text are not used.
            if (!attr.IsStandardProperty)
                return device.CreateProperty(
                    GetName(info, attr),
                    GetStringResource(info, attr.HelpTextResource),
                    type);
            else
                return device.CreateStandardProperty(attr.StandardPropertyID, type);
        }

        /// <summary>
        /// Creates int property and customizes it based on attribute parameter.
        /// </summary>
        /// <param name="struc">IStruct</param>
        /// <param name="ddk">DDK</param>
        /// <param name="attr">property/method/parameter Attribute (type determines if parameter attribute or property/method attribute)</param>
        /// <param name="info">property/method/parameter reflection info object</param>
        /// <returns>IIntProperty instance</returns>
        private IIntProperty CreateIntProperty
        (
            IStruct struc,
            IDDK ddk,
            IntPropertyAttribute attr,
            PropertyInfo info
        )
        {
            ITypeInt type = CreateIntType(ddk, attr, info.DeclaringType);

            if (!attr.IsStandardProperty)
                return struc.CreateProperty(
                    GetName(info, attr),
                    GetStringResource(info, attr.HelpTextResource),
                    type);
            else
                return struc.CreateStandardProperty(attr.StandardPropertyID, type);
        }

        /// <summary>
        /// Creates double property and customizes it based on attribute parameter.
        /// </summary>
        /// <param name="device">IDevice</param>
        /// <param name="ddk">DDK</param>
        /// <param name="attr">property/method/parameter Attribute (type determines if parameter attribute or property/method attribute)</param>
        /// <param name="info">property/method/parameter reflection info object</param>
        /// <returns>IDoubleProperty instance</returns>
        private IDoubleProperty CreateDoubleProperty
        (
            IDevice device,
            IDDK ddk,
            DoublePropertyAttribute attr,
            PropertyInfo info
        )
        {
            ITypeDouble type = CreateDoubleType(ddk, attr, info.DeclaringType);

            if (!attr.IsStandardProperty)
                return device.CreateProperty(
                    GetName(info, attr),
                    GetStringResource(info, attr.HelpTextResource),
                    type);
            else
                return device.CreateStandardProperty(attr.StandardPropertyID, type);
        }

        /// <summary>
        /// Creates double property and customizes it based on attribute parameter.
        /// </summary>
        /// <param name="struc">IStruct</param>
        /// <param name="ddk">DDK</param>
        /// <param name="attr">property/method/parameter Attribute (type determines if parameter attribute or property/method attribute)</param>
        /// <param name="info">property/method/parameter reflection info object</param>
        /// <returns>IDoubleProperty instance</returns>
        private IDoubleProperty CreateDoubleProperty
        (
            IStruct struc,
            IDDK ddk,
            DoublePropertyAttribute attr,
            PropertyInfo info
        )
        {
            ITypeDouble type = CreateDoubleType(ddk, attr, info.DeclaringType);

            if (!attr.IsStandardProperty)
                return struc.CreateProperty(
                    GetName(info, attr),
                    GetStringResource(info, attr.HelpTextResource),
                    type);
            else
                return struc.CreateStandardProperty(attr.StandardPropertyID, type);
        }

        /// <summary>
        /// Creates bool property and customizes it based on attribute parameter.
        /// </summary>
        /// <param name="device">IDevice</param>
        /// <param name="ddk">DDK</param>
        /// <param name="attr">property/method/parameter Attribute (type determines if parameter attribute or property/method attribute)</param>
        /// <param name="info">property/method/parameter reflection info object</param>
        /// <returns>IIntProperty instance</returns>
        private IIntProperty CreateBoolProperty
        (
            IDevice device,
            IDDK ddk,
            BoolPropertyAttribute attr,
            PropertyInfo info
        )
        {
            string name = GetName(info, attr);
            string helpText = GetStringResource(info, attr.HelpTextResource);
            string text0 = GetStringResource(info, attr.Text0Resource);
            string text1 = GetStringResource(info, attr.Text1Resource);

            return device.CreateBooleanProperty(
                name, helpText, text0, text1);
        }

        /// <summary>
        /// Creates bool property and customizes it based on attribute parameter.
        /// </summary>
        /// <param name="struc">IStruct</param>
        /// <param name="ddk">DDK</param>
        /// <param name="attr">property/method/parameter Attribute (type determines if parameter attribute or property/method attribute)</param>
        /// <param name="info">property/method/parameter reflection info object</param>
        /// <returns>IIntProperty instance</returns>
        private IIntProperty CreateBoolProperty
        (
            IStruct struc,
            IDDK ddk,
            BoolPropertyAttribute attr,
            PropertyInfo info
        )
        {
            string name = GetName(info, attr);
            string helpText = GetStringResource(info, attr.HelpTextResource);
            string text0 = GetStringResource(info, attr.Text0Resource);
            string text1 = GetStringResource(info, attr.Text1Resource);

            return struc.CreateBooleanProperty(
                name, helpText, text0, text1);
        }

        /// <summary>
        /// Creates string property and customizes it based on attribute parameter.
        /// </summary>
        /// <param name="device">IDevice</param>
        /// <param name="ddk">DDK</param>
        /// <param name="attr">property/method/parameter Attribute (type determines if parameter attribute or property/method attribute)</param>
        /// <param name="info">property/method/parameter reflection info object</param>
        /// <returns>IStringProperty instance</returns>
        private IStringProperty CreateStringProperty
        (
            IDevice device,
            IDDK ddk,
            StringPropertyAttribute attr,
            PropertyInfo info
        )
        {
            ITypeString type = CreateStringType(ddk, attr);

            if (!attr.IsStandardProperty)
                return device.CreateProperty(
                    GetName(info, attr),
                    GetStringResource(info, attr.HelpTextResource),
                    type);
            else
                return device.CreateStandardProperty(attr.StandardPropertyID, type);
        }

        /// <summary>
        /// Creates string property and customizes it based on attribute parameter.
        /// </summary>
        /// <param name="struc">IStruct</param>
        /// <param name="ddk">DDK</param>
        /// <param name="attr">property/method/parameter Attribute (type determines if parameter attribute or property/method attribute)</param>
        /// <param name="info">property/method/parameter reflection info object</param>
        /// <returns>IStringProperty instance</returns>
        private IStringProperty CreateStringProperty
        (
            IStruct struc,
            IDDK ddk,
            StringPropertyAttribute attr,
            PropertyInfo info
        )
        {
            ITypeString type = CreateStringType(ddk, attr);

            if (!attr.IsStandardProperty)
                return struc.CreateProperty(
                    GetName(info, attr),
                    GetStringResource(info, attr.HelpTextResource),
                    type);
            else
                return struc.CreateStandardProperty(attr.StandardPropertyID, type);
        }

        /// <summary>
        /// Creates generic property object and handles common attributes (value mutable/observable logic)
        /// </summary>
        /// <param name="device">IDevice</param>
        /// <param name="ddk">DDK</param>
        /// <param name="attr">property/method/parameter Attribute (type determines if parameter attribute or property/method attribute)</param>
        /// <param name="propInfo">property/method/parameter reflection info object</param>
        /// <returns>Created property object</returns>
        private IProperty CreateProperty
        (
            IDevice device,
            IDDK ddk,
            PropertyAttribute attr,
            PropertyInfo propInfo
        )
        {
            IProperty prop;

            if (attr is IntPropertyAttribute)
            {
                // The property must be declared exactly as int?; a plain int property is rejected.
                // Command parameters in CreateCommand use the non-nullable types instead.
                if (propInfo.PropertyType != typeof(int?))
                    throw new SymbolTableException("IntPropertyAttribute on non-int? property.");

                prop = CreateIntProperty(device, ddk, attr as IntPropertyAttribute, propInfo);
            }
            else if (attr is DoublePropertyAttribute)
            {
                if (propInfo.PropertyType != typeof(double?))
                    throw new SymbolTableException("DoublePropertyAttribute on non-double? property.");

                prop = CreateDoubleProperty(device, ddk, attr as DoublePropertyAttribute, propInfo);
            }
            else if (attr is BoolPropertyAttribute)
            {
                if (propInfo.PropertyType != typeof(bool?))
                    throw new SymbolTableException("BoolPropertyAttribute on non-bool? property.");

                prop = CreateBoolProperty(device, ddk, attr as BoolPropertyAttribute, propInfo);
            }
            else if (attr is StringPropertyAttribute)
            {
                if (propInfo.PropertyType != typeof(string))
                    throw new SymbolTableException("StringPropertyAttribute on non-string property.");

                prop = CreateStringProperty(device, ddk, attr as StringPropertyAttribute, propInfo);
            }
            else
                throw new SymbolTableException("Unknown PropertyAttribute type.");

            InitSymbol(prop, attr);
            prop.RampSyntax = attr.RampSyntax;
            prop.Writeable = attr.Writeable;

            // Properties that are not writeable get no handlers, so no mapped method is ever
            // invoked for them from here. Ramp properties get only the ramp handlers, so a
            // SendProperty method mapped to a ramp property is not called by this class.
            if (attr.Writeable)
            {
                if (attr.RampSyntax)
                {
                    prop.OnPreflightSetRamp += new SetRampEventHandler(OnPreflightSetRamp);
                    prop.OnSetRamp += new SetRampEventHandler(OnSetRamp);
                }
                else
                {
                    prop.OnPreflightSetProperty += new SetPropertyEventHandler(OnPreflightSetProperty);
                    prop.OnSetProperty += new SetPropertyEventHandler(OnSetProperty);
                }
            }

            return prop;
        }

        /// <summary>
        /// Adds parameter of int type to command.
        /// </summary>
        /// <param name="command">command</param>
        /// <param name="ddk">DDK</param>
        /// <param name="attr">parameter Attribute</param>
        /// <param name="paramInfo">parameter reflection info object</param>
        /// <returns>Created parameter</returns>
        private IParameter AddCommandParameter
        (
            ICommand command,
            IDDK ddk,
            IntParamAttribute attr,
            ParameterInfo paramInfo
        )
        {
            string name = GetName(paramInfo, attr);
            string helpText = GetStringResource(paramInfo, attr.HelpTextResource);
            ITypeInt type = CreateIntType(ddk, attr, paramInfo.Member.DeclaringType);

            IIntParameter param = command.AddParameter(name, helpText, type);
            // Required comes from the attribute. A parameter left out by the user falls back to
            // the default stored in CommandInfo.Param.
            param.Required = attr.Required;

            return param;
        }

        /// <summary>
        /// Adds parameter of double type to command.
        /// </summary>
        /// <param name="command">command</param>
        /// <param name="ddk">DDK</param>
        /// <param name="attr">parameter Attribute</param>
        /// <param name="paramInfo">parameter reflection info object</param>
        /// <returns>Created parameter</returns>
        private IParameter AddCommandParameter
        (
            ICommand command,
            IDDK ddk,
            DoubleParamAttribute attr,
            ParameterInfo paramInfo
        )
        {
            string name = GetName(paramInfo, attr);
            string helpText = GetStringResource(paramInfo, attr.HelpTextResource);
            ITypeDouble type = CreateDoubleType(ddk, attr, paramInfo.Member.DeclaringType);

            IDoubleParameter param = command.AddParameter(name, helpText, type);
            param.Required = attr.Required;

            return param;
        }

        /// <summary>
        /// Adds parameter of string type to command.
        /// </summary>
        /// <param name="command">command</param>
        /// <param name="ddk">DDK</param>
        /// <param name="attr">parameter Attribute</param>
        /// <param name="paramInfo">parameter reflection info object</param>
        /// <returns>Created parameter</returns>
        private IParameter AddCommandParameter
        (
            ICommand command,
            IDDK ddk,
            StringParamAttribute attr,
            ParameterInfo paramInfo
        )
        {
            string name = GetName(paramInfo, attr);
            string helpText = GetStringResource(paramInfo, attr.HelpTextResource);
            ITypeString type = CreateStringType(ddk, attr);

            IStringParameter param = command.AddParameter(name, helpText, type);
            param.Required = attr.Required;

            return param;
        }

        /// <summary>
        /// Creates command object and add its parameters based on map with invoker call description (CommandInfo object)
        /// </summary>
        /// <param name="device">IDevice</param>
        /// <param name="ddk">DDK</param>
        /// <param name="attr">command Attribute</param>
        /// <param name="method">method reflection info object</param>
        /// <returns>Created command object and its descriptor.</returns>
        private CommandInfo CreateCommand
        (
            IDevice device,
            IDDK ddk,
            CommandAttribute attr,
            MethodInfo method
        )
        {
            // Command methods must return void; the value returned by Invoke is never read.
            if (method.ReturnType != typeof(void))
                throw new SymbolTableException("Command method does not return void.");

            string name = GetName(method, attr);
            string helpText = GetStringResource(method, attr.HelpTextResource);
            // The command is created on the device before its parameters are checked, so a marker
            // error below throws after the command already exists on the device.
            ICommand command = device.CreateCommand(name, helpText);

            CommandInfo info = new CommandInfo(command, method, attr.Preflight, attr.Execute);
            ParameterInfo[] paramInfos = method.GetParameters();

            foreach (ParameterInfo paramInfo in paramInfos)
            {
                // The first parameter is skipped only when it is an IRunContext, because
                // InvokeCommand fills it in rather than the user. An IRunContext in any other
                // position, and every other parameter, must carry a ParamAttribute or creation
                // fails.
                if (paramInfo != paramInfos[0] || paramInfo.ParameterType != typeof(IRunContext))
                {
                    ParamAttribute paramAttr = GetCustomAttribute<ParamAttribute>(paramInfo, true);

                    if (paramAttr == null)
                        throw new SymbolTableException("Parameter has no parameter attributes.");

                    IParameter param;
                    object defaultValue;

                    if (paramAttr is IntParamAttribute)
                    {
                        if (paramInfo.ParameterType != typeof(int))
                            throw new SymbolTableException("IntParamAttribute on non-int parameter.");

                        IntParamAttribute typedParamAttr = (IntParamAttribute)paramAttr;
                        param = AddCommandParameter(command, ddk, typedParamAttr, paramInfo);
                        defaultValue = typedParamAttr.DefaultValue;
                    }
                    else if (paramAttr is DoubleParamAttribute)
                    {
                        if (paramInfo.ParameterType != typeof(double))
                            throw new SymbolTableException("DoubleParamAttribute on non-double parameter.");

                        DoubleParamAttribute typedParamAttr = (DoubleParamAttribute)paramAttr;
                        param = AddCommandParameter(command, ddk, typedParamAttr, paramInfo);
                        defaultValue = typedParamAttr.DefaultValue;
                    }
                    else if (paramAttr is StringParamAttribute)
                    {
                        if (paramInfo.ParameterType != typeof(string))
                            throw new SymbolTableException("StringParamAttribute on non-string parameter.");

                        StringParamAttribute typedParamAttr = (StringParamAttribute)paramAttr;
                        param = AddCommandParameter(command, ddk, typedParamAttr, paramInfo);
                        defaultValue = typedParamAttr.DefaultValue;
                    }
                    else
                    {
                        throw new SymbolTableException("Unsupported parameter type.");
                    }

                    // Descriptors are added in method parameter order, and InvokeCommand builds
                    // its argument array in the same order. The list index is therefore the .NET
                    // parameter position, shifted by one when a run context comes first. The
                    // stored name is the command parameter name, which may be the attribute's
                    // custom name rather than the .NET parameter name.
                    info.Parameters.Add(new CommandInfo.Param(param.Name, defaultValue));
                }
            }

            InitSymbol(command, attr);

            // Both phase handlers are always attached. Whether the method runs in each phase is
            // decided later from CommandInfo.Preflight and Execute.
            command.OnPreflightCommand += new CommandEventHandler(OnPreflightCommand);
            command.OnCommand += new CommandEventHandler(OnCommand);

            return info;
        }

        /// <summary>
        /// Creates send property object based on map with invoker call description (CommandInfo object)
        /// </summary>
        /// <param name="device">IDevice</param>
        /// <param name="ddk">DDK</param>
        /// <param name="attr">property/method/parameter Attribute (type determines if parameter attribute or property/method attribute)</param>
        /// <param name="method">method reflection info object</param>
        /// <returns>Created send property descriptor.</returns>
        private SendPropertyInfo CreateSendProperty
        (
            IDevice device,
            IDDK ddk,
            SendPropertyAttribute attr,
            MethodInfo method
        )
        {
            // Same void rule as for commands. The one-value-parameter rule is only checked at call
            // time in InvokeSendProperty, not here.
            if (method.ReturnType != typeof(void))
                throw new SymbolTableException("Command method does not return void.");

            return new SendPropertyInfo(attr.PropertyName, method, attr.Preflight, attr.Execute);
        }

        /// <summary>
        /// Invokes method mapped to command using stored to command invoker call description (CommandInfo object).
        /// </summary>
        private void InvokeCommand
        (
            CommandInfo commandInfo,
            CommandEventArgs args
        )
        {
            ArrayList paramList = new ArrayList();
            ParameterInfo[] paramInfos = commandInfo.MethodInfo.GetParameters();

            // This test must match the skip rule in CreateCommand. If the two disagree, the
            // argument array shifts by one and Invoke fails on count or type.
            if (paramInfos.Length > 0 && paramInfos[0].ParameterType == typeof(IRunContext))
            {
                paramList.Add(args.RunContext);
            }

            foreach (CommandInfo.Param parameter in commandInfo.Parameters)
            {
                IParameter param = args.Command.FindParameter(parameter.Name);
                IParameterValue value = args.ParameterValue(param);

                object actualValue;

                // A parameter the user left out arrives as null and takes the attribute's default
                // value. For int and double, a value object that holds no number falls back the
                // same way.
                if (value == null)
                    actualValue = parameter.DefaultValue;
                else if (value is IIntParameterValue)
                {
                    int? iv = (value as IIntParameterValue).Value;
                    actualValue = iv==null ? parameter.DefaultValue : iv.Value;
                }
                else if (value is IDoubleParameterValue)
                {
                    double? dv = (value as IDoubleParameterValue).Value;
                    actualValue = dv == null ? parameter.DefaultValue : dv.Value;
                }
                else if (value is IStringParameterValue)
                    actualValue = (value as IStringParameterValue).Value;
                else
                    throw new SymbolTableException("Unknown command parameter.");

                paramList.Add(actualValue);
            }

            // Arguments are positional. MethodBase.Invoke wraps any exception thrown by the driver
            // method in a TargetInvocationException.
            commandInfo.MethodInfo.Invoke(this, paramList.ToArray());
        }

        /// <summary>
        /// Invokes method mapped to property using stored to command invoker call description (SendPropertyInfo object).
        /// </summary>
        private void InvokeSendProperty
        (
            SendPropertyInfo sendPropInfo,
            SetPropertyEventArgs args
        )
        {
            // This check runs before any argument is built, so a handler never receives a value
            // for a property that is not writeable.
            if (!args.Property.Writeable)
            {
                throw new SymbolTableException("Attempt to send non-writeable instrument property.");
            }

            ArrayList paramList = new ArrayList();
            int firstEffectiveParameter = 0;
            ParameterInfo[] paramInfos = sendPropInfo.MethodInfo.GetParameters();

            if (paramInfos.Length > 0 && paramInfos[0].ParameterType == typeof(IRunContext))
            {
                paramList.Add(args.RunContext);
                firstEffectiveParameter = 1;
            }

            // A send-property handler takes exactly one value parameter, optionally preceded by
            // the run context. For example, Send(IRunContext ctx, double v) has two parameters and
            // firstEffectiveParameter 1, so 2 == 1 + 1 passes; Send(double v) gives 1 == 0 + 1.
            if (paramInfos.Length != firstEffectiveParameter + 1)
            {
                throw new SymbolTableException("Incorrect number of parameters in send property handler.");
            }

            ParameterInfo paramInfo = paramInfos[firstEffectiveParameter];
            object actualValue;

            // Bool properties are created as int properties, so they arrive here as
            // SetIntPropertyEventArgs. The handler's parameter type decides whether the value is
            // passed as bool or int.
            if (args is SetIntPropertyEventArgs)
            {
                SetIntPropertyEventArgs typedArgs = args as SetIntPropertyEventArgs;

                // Reading NewValue.Value requires the new value to be set; an empty nullable
                // throws InvalidOperationException before the handler is reached.
                if (paramInfo.ParameterType == typeof(bool))
                {
                    // Any nonzero int counts as true, so 1 and also 2 become true, and 0 becomes
                    // false.
                    actualValue = (typedArgs.NewValue.Value != 0);
                }
                else if (paramInfo.ParameterType == typeof(int))
                {
                    actualValue = typedArgs.NewValue.Value;
                }
                else
                    throw new SymbolTableException("SetIntPropertyEventArgs for parameter that is not int or bool.");
            }
            else if (args is SetDoublePropertyEventArgs)
            {
                SetDoublePropertyEventArgs typedArgs = args as SetDoublePropertyEventArgs;

                if (paramInfo.ParameterType != typeof(double))
                    throw new SymbolTableException("SetDoublePropertyEventArgs for parameter that is not double.");

                actualValue = (double)typedArgs.NewValue.Value;
            }
            else if (args is SetStringPropertyEventArgs)
            {
                SetStringPropertyEventArgs typedArgs = args as SetStringPropertyEventArgs;

                if (paramInfo.ParameterType != typeof(string))
                    throw new SymbolTableException("SetStringPropertyEventArgs for parameter that is not string.");

                actualValue = typedArgs.NewValue;
            }
            else
                throw new SymbolTableException("Unknown SetPropertyEventArgs type.");

            paramList.Add(actualValue);

            sendPropInfo.MethodInfo.Invoke(this, paramList.ToArray());
        }

        /// <summary>
        /// Maps a created command back to its driver method. It records which phases call the
        /// method and the user parameters in argument order, excluding a leading run context.
        /// </summary>
        private class CommandInfo
        {
            public CommandInfo
            (
                ICommand command, MethodInfo methodInfo, bool preflight, bool execute
            )
            {
                Command = command;
                MethodInfo = methodInfo;
                Preflight = preflight;
                Execute = execute;
                Parameters = new List<Param>();
            }

            public ICommand Command { get; private set; }

            public MethodInfo MethodInfo { get; private set; }

            public bool Preflight { get; private set; }
            public bool Execute { get; private set; }

            public IList<Param> Parameters { get; private set; }

            /// <summary>
            /// Name is the command parameter name passed to FindParameter. DefaultValue is the
            /// boxed attribute default used when the user gives no value.
            /// </summary>
            public struct Param
            {
                public readonly string Name;
                public readonly object DefaultValue;

                public Param
                (
                    string name, object defaultValue
                )
                {
                    Name = name;
                    DefaultValue = defaultValue;
                }
            }
        }

        /// <summary>
        /// Maps a property name to the driver method that sends its new value. Preflight and
        /// Execute choose the phases in which it runs.
        /// </summary>
        private class SendPropertyInfo
        {
            public SendPropertyInfo
            (
                string propertyName, MethodInfo methodInfo, bool preflight, bool execute
            )
            {
                PropertyName = propertyName;
                MethodInfo = methodInfo;
                Preflight = preflight;
                Execute = execute;
            }

            public string PropertyName { get; private set; }

            public MethodInfo MethodInfo { get; private set; }

            public bool Preflight { get; private set; }
            public bool Execute { get; private set; }
        }

        /// <summary>
        /// Keyed by the property's name as created; a bool property is stored as an IIntProperty.
        /// </summary>
        private Dictionary<string, IProperty> m_properties
            = new Dictionary<string, IProperty>();

        private Dictionary<string, CommandInfo> m_commands
            = new Dictionary<string, CommandInfo>();

        /// <summary>
        /// Keyed by SendPropertyAttribute.PropertyName; an entry need not have a matching property
        /// in m_properties.
        /// </summary>
        private Dictionary<string, SendPropertyInfo> m_sendProps
            = new Dictionary<string, SendPropertyInfo>();
    }
}
