// Stand-in for the method editor's Smart Startup / Smart Shutdown wizard (the SmartX host): creates a
// device's SmartX plug-in, hands it the ISmartXPlugIn it registers its devices, settings nodes and
// tasks with, keeps the settings tree (selection, values from the method, the instrument or a
// default) and generates the startup, shutdown and standby programs from the tasks: each task that
// can create steps defines its stages, then writes its steps into them; the system wait tasks
// write their compare clauses last. Started by the Host's `smartx` command.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting
{
    /// <summary>The method a SmartX program is made for: its initial values and time table.</summary>
    public class BaseMethod : IBaseMethod
    {
        public BaseMethod(ISymbolTable table) { Method = new EditMethod(table, EditMode.Method); }

        public EditMethod Method { get; }
        public ISymbolTable SymbolTable => Method.SymbolTable;

        public IEnumerable<ISymbolStep> GetAllSymbolSteps() =>
            Method.Stages.SelectMany(s => s.TimeSteps).SelectMany(t => t.SymbolSteps).ToList();

        public double? GetLastInitialPropertyStepValue(INumericProperty property) =>
            LastInitialStep(property)?.ValueExpression.ValueAsConstantDouble;

        /// <summary>The last step of the property at the method's start, or null.</summary>
        public IPropertyStep LastInitialStep(IProperty property) => property == null ? null
            : Method.Stages.GetFirstTimeStepOfStage(EditMethod.InitialStage, false)?.SymbolSteps.OfType<IPropertyStep>().LastOrDefault(s => s.Symbol.Path == property.Path);

        /// <summary>
        /// Reads a method file: one step a line, `[minutes] Path = value` (without minutes: the
        /// method's initial value, with: a time table step); '#' starts a comment line. A symbol that
        /// is no property, or a value its type refuses, gives a FormatException "file:line: message".
        /// </summary>
        public static BaseMethod Load(ISymbolTable table, string file) => Parse(table, File.ReadAllLines(file), Path.GetFileName(file));

        /// <summary>A copy of this method with one more line (`Path = value`): the same property's initial value is replaced.</summary>
        public BaseMethod WithInitialValue(string line)
        {
            string path = line.Split('=')[0].Trim();
            var lines = GetAllSymbolSteps().Where(s => !(s.TimeStep.Stage.Stage == EditMethod.InitialStage && s.Symbol.Path == path))
                .Select(s => (s.TimeStep.Stage.Stage == EditMethod.InitialStage ? "" : s.TimeStep.Time + " ") + s.ToString()).ToList();
            lines.Add(line);
            return Parse(SymbolTable, lines, "method");
        }

        static BaseMethod Parse(ISymbolTable table, IEnumerable<string> lines, string source)
        {
            var method = new BaseMethod(table);
            int number = 0;
            foreach (string raw in lines)
            {
                number++;
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                string where = source + ":" + number + ": ";
                int eq = line.IndexOf('=');
                if (eq < 0)
                    throw new FormatException(where + "expected '[minutes] Path = value'.");
                string left = line.Substring(0, eq).Trim();
                MethodTime? time = null;
                int blank = left.IndexOf(' ');
                if (blank > 0 && double.TryParse(left.Substring(0, blank), NumberStyles.Float, CultureInfo.InvariantCulture, out double minutes))
                {
                    time = MethodTime.FromMinutes(minutes);
                    left = left.Substring(blank + 1).Trim();
                }
                if (!(((ISymbol)table).Child(left) is IProperty property))
                    throw new FormatException(where + "no property '" + left + "'.");
                var step = (IPropertyStep)method.Method.CreateStep(property, null);
                step.ValueExpression.Parse(line.Substring(eq + 1).Trim(), ExpressionParseOptions.None);
                if (!step.ValueExpression.IsValid)
                    throw new FormatException(where + left + ": " + (step.SymbolValue.ValidationState.ErrorMessage ?? "no value"));
                ITimeStep timeStep = time.HasValue ? method.Method.GetOrCreateTimeStep(time)
                    : method.Method.Stages.GetFirstTimeStepOfStage(EditMethod.InitialStage, true);
                timeStep.SymbolSteps.Add(step);
            }
            return method;
        }
    }

    /// <summary>One SmartX wizard run of one plug-in: its three programs and their settings trees.</summary>
    public class SmartXSession : ISmartXPlugIn
    {
        int m_NextId;

        public SmartXSession(IInitSmartXPlugIn plugIn, string driverId, ISymbol deviceSymbol, ISymbolTable symbolTable, BaseMethod baseMethod)
        {
            Instance = plugIn;
            DriverID = driverId;
            Symbol = deviceSymbol;
            SymbolTable = symbolTable;
            m_BaseMethod = baseMethod ?? new BaseMethod(symbolTable);
            Startup = new SmartXProgram(this, "Smart Startup");
            Shutdown = new SmartXProgram(this, "Smart Shutdown");
            Standby = new SmartXProgram(this, "Smart Standby");
        }

        BaseMethod m_BaseMethod;

        public IInitSmartXPlugIn Instance { get; }
        public string DriverID { get; }
        public ISymbol Symbol { get; }
        public ISymbolTable SymbolTable { get; }
        public SmartXProgram Startup { get; }
        public SmartXProgram Shutdown { get; }
        public SmartXProgram Standby { get; }
        public IEnumerable<SmartXProgram> Programs => new[] { Startup, Shutdown, Standby };
        public ISmartStartup SmartStartup => Startup;
        public ISmartShutdown SmartShutdown => Shutdown;
        public ISmartStandby SmartStandby => Standby;
        public IBaseMethod BaseMethod => m_BaseMethod;
        public event EventHandler<SmartXMethodChangedArgs> BaseMethodChanged;

        public IEnumerable<IDevice> GetAllDevices() => Devices(SymbolTable).ToList();

        static IEnumerable<IDevice> Devices(ISymbol parent)
        {
            foreach (IDevice device in parent.Children.OfType<IDevice>())
            {
                yield return device;
                foreach (IDevice inner in Devices(device))
                    yield return inner;
            }
        }

        internal int NextId() => ++m_NextId;

        /// <summary>Calls the plug-in's Initialize, then tells it the base method and sets the devices' default selection.</summary>
        public void Start()
        {
            Instance.Initialize(this);
            SetBaseMethod(m_BaseMethod);
        }

        /// <summary>Another base method: the plug-in hears of it, nodes that show the method's value take it, device defaults are set again.</summary>
        public void SetBaseMethod(BaseMethod method)
        {
            m_BaseMethod = method;
            BaseMethodChanged?.Invoke(this, new SmartXMethodChangedArgs(method));
            foreach (SmartXProgram program in Programs)
            {
                foreach (SmartXNode node in program.Settings.AllNodes())
                    (node as SmartXPropertyNode)?.Refresh();
                foreach (SmartXDeviceNode device in program.Settings.Devices)
                    device.UpdateSelected();
            }
        }

        /// <summary>The node with this number in any of the three trees, or null.</summary>
        public SmartXNode FindNode(int id) => Programs.SelectMany(p => p.Settings.AllNodes()).FirstOrDefault(n => n.Id == id);

        public string DescribeTree() => string.Concat(Programs.Select(p => p.DescribeTree()));
    }

    /// <summary>Smart startup, shutdown or standby: a settings tree and the tasks that write the program.</summary>
    public class SmartXProgram : ISmartStartup, ISmartShutdown, ISmartStandby
    {
        internal SmartXProgram(SmartXSession session, string name)
        {
            Session = session;
            Name = name;
            Settings = new SmartXSettings(session);
        }

        internal SmartXSession Session { get; }
        public string Name { get; }
        public SmartXSettings Settings { get; }
        ISmartXSettings ISmartXComponent.Settings => Settings;
        public SmartXTaskCollection Tasks { get; } = new SmartXTaskCollection();
        IStartupTaskCollection ISmartXComponent.Tasks => Tasks;
        public ISmartXPlugIn PlugIn => Session;

        /// <summary>Writes the program: every task that can create steps defines its stages, then creates its steps.</summary>
        public SmartXMethod Generate()
        {
            var method = new SmartXMethod(Session.SymbolTable, Name);
            var system = new SystemTaskCollection();
            var active = new List<KeyValuePair<SmartXTaskEntry, DefineStageArgs>>();
            foreach (SmartXTaskEntry entry in Tasks.Entries.ToList())
            {
                try
                {
                    if (!entry.Task.CanCreateSteps)
                        continue;
                    var args = new DefineStageArgs(method, system);
                    entry.Task.OnDefineStages(args);
                    active.Add(new KeyValuePair<SmartXTaskEntry, DefineStageArgs>(entry, args));
                }
                catch (Exception ex)
                {
                    method.Errors.Add(entry + ": " + ex.GetType().Name + ": " + ex.Message);
                }
            }
            foreach (var item in active)
            {
                try { item.Key.Task.OnCreateSteps(new SmartXCreateStepsArgs(method, item.Value.FirstStage)); }
                catch (Exception ex) { method.Errors.Add(item.Key + ": " + ex.GetType().Name + ": " + ex.Message); }
                method.Tasks.Add(item.Key.ToString());
            }
            system.WriteSteps(method);
            return method;
        }

        public string DescribeTree()
        {
            var text = new StringBuilder(Name + " settings:" + Environment.NewLine);
            foreach (SmartXDeviceNode device in Settings.Devices)
                Describe(text, device, 1);
            return text.ToString();
        }

        static void Describe(StringBuilder text, SmartXNode node, int depth)
        {
            text.Append(new string(' ', 2 * depth)).Append("#").Append(node.Id).Append(' ').AppendLine(node.Describe());
            foreach (SmartXNode child in node.Children.OfType<SmartXNode>())
                Describe(text, child, depth + 1);
        }
    }

    public class SmartXTaskEntry
    {
        internal SmartXTaskEntry(ISmartXTask task, DeviceCategory category, StartupScope scope)
        {
            Task = task;
            Category = category;
            Scope = scope;
        }

        public ISmartXTask Task { get; }
        public DeviceCategory Category { get; }
        public StartupScope Scope { get; }
        public override string ToString() => Task.GetType().Name + " (" + Category + ", " + Scope + ")";
    }

    public class SmartXTaskCollection : IStartupTaskCollection
    {
        public IList<SmartXTaskEntry> Entries { get; } = new List<SmartXTaskEntry>();
        public void Add(ISmartXTask task, DeviceCategory category) => Add(task, category, StartupScope.Startup);

        public void Add(ISmartXTask task, DeviceCategory category, StartupScope scope) =>
            Entries.Add(new SmartXTaskEntry(task ?? throw new ArgumentNullException(nameof(task)), category, scope));

        public IEnumerator<ISmartXTask> GetEnumerator() => Entries.Select(e => e.Task).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class SmartXSettings : ISmartXSettings
    {
        readonly SmartXSession m_Session;

        internal SmartXSettings(SmartXSession session) { m_Session = session; }

        internal SmartXSession Session => m_Session;

        public IList<SmartXDeviceNode> Devices { get; } = new List<SmartXDeviceNode>();

        /// <summary>Every node below the devices, depth first.</summary>
        public IEnumerable<SmartXNode> AllNodes() => Devices.SelectMany(d => Walk(d));

        static IEnumerable<SmartXNode> Walk(SmartXNode node) => new[] { node }.Concat(node.Children.OfType<SmartXNode>().SelectMany(Walk));

        public ISmartXDeviceNode RegisterDevice(DeviceCategory category, ISymbol device)
        {
            var node = new SmartXDeviceNode(m_Session, device ?? throw new ArgumentNullException(nameof(device)), category);
            Devices.Add(node);
            return node;
        }

        public ISmartXCategoryNode CreateCategoryNode(SettingsID id, string caption) => new SmartXCategoryNode(m_Session, caption);

        public ISmartXCategoryNode CreateCategoryNode(ISymbol symbol, string id, string caption, string helpText) =>
            new SmartXCategoryNode(m_Session, caption) { HelpText = helpText };

        public ISmartXPropertyNode CreatePropertyNode(IProperty property, string caption) => CreatePropertyNode(property, caption, null);

        public ISmartXPropertyNode CreatePropertyNode(IProperty property, string caption, double? defaultValue) =>
            new SmartXPropertyNode(m_Session, property ?? throw new ArgumentNullException(nameof(property)), caption, defaultValue);

        public ISmartXParameterNode CreateParameterNode(SettingsID id, string caption, ITypeNumeric dataType, double defaultValue) =>
            new SmartXParameterNode(m_Session, caption, dataType ?? throw new ArgumentNullException(nameof(dataType)), defaultValue);

        public void CreateSingleSelectionGroup(IList<ISmartXSettingsNode> nodes, ISmartXSettingsNode selected)
        {
            List<SmartXCategoryNode> group = nodes.OfType<SmartXCategoryNode>().ToList();
            foreach (SmartXCategoryNode node in group)
                node.Group = group;
            if (selected is SmartXCategoryNode first)
                first.Selected = true;
        }
    }

    /// <summary>A node of a settings tree; its number (#Id) names it in the Host's commands.</summary>
    public abstract class SmartXNode : ISmartXSettingsNode
    {
        protected SmartXNode(SmartXSession session, string caption)
        {
            Session = session;
            Caption = caption;
            Id = session.NextId();
            Children = new ChildList(this);
        }

        internal SmartXSession Session { get; }
        public int Id { get; }
        public string Caption { get; }
        public IList<ISmartXSettingsNode> Children { get; }
        public ISmartXSettingsNode Parent { get; internal set; }
        public bool Enabled { get; set; } = true;
        public bool IsAdvancedSetting { get; set; }
        public string HelpText { get; set; }
        protected virtual bool IsSelected => true;
        public bool CanCreateSteps => Enabled && IsSelected && (Parent == null || Parent.CanCreateSteps);

        /// <summary>The node as the tree shows it.</summary>
        public string Describe() => Text() + (Enabled ? "" : "  (disabled)") + (IsAdvancedSetting ? "  (advanced)" : "");
        protected abstract string Text();

        /// <summary>What the user enters for the node (`set`); returns the error, or null.</summary>
        public virtual string Enter(string text) => "'" + Caption + "' holds no value.";

        /// <summary>The user's selection (`select`); returns the error, or null.</summary>
        public virtual string Select(bool selected) => "'" + Caption + "' cannot be selected.";

        class ChildList : Collection<ISmartXSettingsNode>
        {
            readonly SmartXNode m_Owner;
            public ChildList(SmartXNode owner) { m_Owner = owner; }

            protected override void InsertItem(int index, ISmartXSettingsNode item)
            {
                if (item is SmartXNode node)
                    node.Parent = m_Owner;
                base.InsertItem(index, item);
            }
        }
    }

    public class SmartXDeviceNode : SmartXNode, ISmartXDeviceNode
    {
        internal SmartXDeviceNode(SmartXSession session, ISymbol symbol, DeviceCategory category) : base(session, symbol.Name)
        {
            Symbol = symbol;
            Category = category;
        }

        public ISymbol Symbol { get; }
        public DeviceCategory Category { get; }
        public bool Selected { get; set; }
        protected override bool IsSelected => Selected;
        public event EventHandler<SmartXUpdateValueArgs> OnUpdateSelected;
        public void UpdateDefaultSelected(bool selected) => Selected = selected;

        /// <summary>Sets the default selection: the plug-in's handler decides, else the device is selected.</summary>
        internal void UpdateSelected()
        {
            var args = new SmartXUpdateValueArgs();
            OnUpdateSelected?.Invoke(this, args);
            if (!args.Handled)
                UpdateDefaultSelected(true);
        }

        protected override string Text() => (Selected ? "[x] " : "[ ] ") + "device " + Caption + " (" + Category + ")";

        public override string Select(bool selected)
        {
            Selected = selected;
            return null;
        }
    }

    public class SmartXCategoryNode : SmartXNode, ISmartXCategoryNode
    {
        bool m_Selected = true;

        internal SmartXCategoryNode(SmartXSession session, string caption) : base(session, caption) { }

        internal IList<SmartXCategoryNode> Group { get; set; }
        public bool Selectable { get; private set; } = true;
        public void SetSelectable(bool selectable) => Selectable = selectable;
        protected override bool IsSelected => Selected;
        public event EventHandler SelectedChanged;

        /// <summary>In a single-selection group, selecting a node unselects the others.</summary>
        public bool Selected
        {
            get => m_Selected;
            set
            {
                if (value && Group != null)
                    foreach (SmartXCategoryNode other in Group.Where(n => n != this))
                        other.Change(false);
                Change(value);
            }
        }

        void Change(bool value)
        {
            if (m_Selected == value)
                return;
            m_Selected = value;
            SelectedChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override string Text() => (!Selectable ? "" : Group != null ? (Selected ? "(o) " : "( ) ") : Selected ? "[x] " : "[ ] ") + Caption;

        public override string Select(bool selected)
        {
            if (!Selectable)
                return "'" + Caption + "' cannot be selected.";
            if (!Enabled)
                return "'" + Caption + "' is disabled.";
            if (!selected && Group != null)
                return "'" + Caption + "' is one of a choice: select another one instead.";
            Selected = selected;
            return null;
        }
    }

    /// <summary>A symbol's value for the program: from the base method, the instrument, the default or the user.</summary>
    public class SmartXPropertyNode : SmartXNode, ISmartXPropertyNode
    {
        bool m_UseMethodValue, m_UseOnlineValue, m_UserValue;
        double? m_DefaultValue;
        string m_Source;

        internal SmartXPropertyNode(SmartXSession session, IProperty property, string caption, double? defaultValue) : base(session, caption)
        {
            Property = property;
            Value = property.CreateSymbolValue(true);
            m_DefaultValue = defaultValue;
            Refresh();
        }

        public IProperty Property { get; }
        public ISymbolValue Value { get; }
        public double? ValueAsDouble => (Value as INumericSymbolValue)?.Value;

        public double? DefaultValue
        {
            get => m_DefaultValue;
            set { m_DefaultValue = value; Refresh(); }
        }

        public bool UseMethodValue
        {
            get => m_UseMethodValue;
            set { m_UseMethodValue = value; Refresh(); }
        }

        public bool UseOnlineValue
        {
            get => m_UseOnlineValue;
            set { m_UseOnlineValue = value; Refresh(); }
        }

        /// <summary>Takes the value from its source again (unless the user entered one): method, instrument, else default.</summary>
        internal void Refresh()
        {
            if (m_UserValue)
                return;
            string text = null;
            m_Source = null;
            if (UseMethodValue)
                text = Source(((BaseMethod)Session.BaseMethod).LastInitialStep(Property)?.SymbolValue.BindingValue, "method value");
            if (text == null && UseOnlineValue)
                text = Source(Property is INumericProperty n ? Format(n.OnlineValue) : (Property as IStringProperty)?.OnlineValue, "instrument value");
            if (text == null)
                text = Source(Format(DefaultValue), "default");
            if (text != null)
                Value.BindingValue = text;
        }

        string Source(string text, string source)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            m_Source = source;
            return text;
        }

        string Format(double? value) => value.HasValue && Property is INumericProperty n
            ? n.DataType.ToString(value, new FormatInfo { UseNames = false }) : null;

        protected override string Text() =>
            Caption + " = " + (string.IsNullOrEmpty(Value.BindingValue) ? "(none)" : Value.BindingValue)
            + (m_UserValue || m_Source == null ? "" : "  (" + m_Source + ")")
            + "  [" + Property.Path + "]";

        public override string Enter(string text)
        {
            if (!Enabled)
                return "'" + Caption + "' is disabled.";
            ParseResult check = Value.ValidateValue(text);
            if (check.Failed)
                return Caption + ": " + check.ErrorMessage;
            m_UserValue = true;
            Value.BindingValue = text;
            return null;
        }
    }

    public class SmartXParameterNode : SmartXNode, ISmartXParameterNode
    {
        internal SmartXParameterNode(SmartXSession session, string caption, ITypeNumeric dataType, double defaultValue) : base(session, caption)
        {
            DataType = dataType;
            ValueAsDouble = defaultValue;
        }

        public ITypeNumeric DataType { get; }
        public double? ValueAsDouble { get; set; }

        protected override string Text() => Caption + " = " + DataType.ToString(ValueAsDouble, new FormatInfo { UseNames = false })
            + (string.IsNullOrEmpty(DataType.DefaultUnit) ? "" : " " + DataType.DefaultUnit);

        public override string Enter(string text)
        {
            if (!Enabled)
                return "'" + Caption + "' is disabled.";
            ParseResult check = DataType.TryParse(text, out double? value, null, false);
            if (check.Failed)
                return Caption + ": " + check.ErrorMessage;
            ValueAsDouble = value;
            return null;
        }
    }

    /// <summary>A choice of one symbol of a list (e.g. the sampler that purges a pump).</summary>
    public class SmartXChoiceNode : SmartXNode
    {
        public SmartXChoiceNode(SmartXSession session, string caption, IList<ISymbol> items) : base(session, caption)
        {
            Items = items;
        }

        public IList<ISymbol> Items { get; }
        public int SelectedIndex { get; set; }
        public ISymbol SelectedItem => SelectedIndex >= 0 && SelectedIndex < Items.Count ? Items[SelectedIndex] : null;

        protected override string Text() => Caption + " = " + (SelectedItem?.Name ?? "(none)") + "  (of " + string.Join(", ", Items.Select(i => i.Name)) + ")";

        public override string Enter(string text)
        {
            if (!Enabled)
                return "'" + Caption + "' is disabled.";
            int index = Items.ToList().FindIndex(i => string.Equals(i.Name, text, StringComparison.OrdinalIgnoreCase));
            if (index < 0)
                return Caption + ": '" + text + "' is none of " + string.Join(", ", Items.Select(i => i.Name)) + ".";
            SelectedIndex = index;
            return null;
        }
    }

    /// <summary>A generated program: named stages in run order, each with its time steps and steps.</summary>
    public class SmartXMethod : IEditSmartXMethod
    {
        /// <summary>Stage order: the startup stages, the shutdown stages, then the system waits.</summary>
        static readonly List<string> s_Order = Enum.GetNames(typeof(SmartStartupStage)).Concat(Enum.GetNames(typeof(SmartShutdownStage)))
            .Concat(Enum.GetNames(typeof(SystemTaskId))).ToList();

        readonly EditMethod m_Steps;
        readonly Dictionary<string, Stage> m_Stages = new Dictionary<string, Stage>();

        internal SmartXMethod(ISymbolTable table, string name)
        {
            Name = name;
            m_Steps = new EditMethod(table, EditMode.Method);
        }

        public string Name { get; }
        public ISymbolTable SymbolTable => m_Steps.SymbolTable;
        /// <summary>The tasks that wrote into the program, in order.</summary>
        public IList<string> Tasks { get; } = new List<string>();
        /// <summary>Tasks that failed, with their error.</summary>
        public IList<string> Errors { get; } = new List<string>();

        class Stage
        {
            public MethodStage Steps;
            public MethodTime Start;
        }

        Stage Get(string name)
        {
            if (!m_Stages.TryGetValue(name, out Stage stage))
            {
                m_Stages[name] = stage = new Stage { Steps = new MethodStage(SeparationMethodStage.Startup), Start = MethodTime.Zero };
                stage.Steps.GetOrCreateTimeStep(MethodTime.Zero);
            }
            return stage;
        }

        internal IStage GetStage(string name) => Get(name).Steps;

        internal void Register(string name, MethodTime time)
        {
            Stage stage = Get(name);
            if (time > stage.Start)
                stage.Start = time;
        }

        public IStage GetStartupStage(SmartStartupStage stage) => GetStage(stage.ToString());

        /// <summary>The steps of a stage as text ("path = value"), in order.</summary>
        public IList<string> StepsOf(string stage) => m_Stages.TryGetValue(stage, out Stage found)
            ? found.Steps.TimeSteps.SelectMany(t => t.SymbolSteps).Select(s => s.ToString()).ToList() : new List<string>();

        public ISymbolStep CreateStep(ISymbol symbol) => m_Steps.CreateStep(symbol, null);

        public IPropertyStep AddPropertyStep(ITimeStep timeStep, INumericProperty property, double value)
        {
            var step = (IPropertyStep)CreateStep(property);
            ((INumericSymbolValue)step.SymbolValue).Value = value;
            timeStep.SymbolSteps.Add(step);
            return step;
        }

        public ICommandStep AddCommandStep(ITimeStep timeStep, ICommand command) => AddCommandStep(timeStep, command, null);

        public ICommandStep AddCommandStep(ITimeStep timeStep, ICommand command, string parameter)
        {
            var step = (ICommandStep)CreateStep(command);
            if (parameter != null)
            {
                if (step.Parameters.Count == 0)
                    throw new ArgumentException("Command '" + command.Path + "' takes no parameter.");
                step.Parameters[0].ValueExpression.Parse(parameter, ExpressionParseOptions.ThrowException);
            }
            timeStep.SymbolSteps.Add(step);
            return step;
        }

        public void AddIfBlock(ITimeStep timeStep, string condition, ISymbolStep[] thenSteps, ISymbolStep[] elseSteps) =>
            timeStep.SymbolSteps.Add(new IfBlockStep(m_Steps, condition, thenSteps, elseSteps));

        /// <summary>The program as text: each stage (with its start after the stage before), its time steps and steps.</summary>
        public string Describe()
        {
            var text = new StringBuilder(Name + " program:" + Environment.NewLine);
            foreach (var stage in m_Stages.OrderBy(s => s_Order.IndexOf(s.Key) < 0 ? int.MaxValue : s_Order.IndexOf(s.Key)))
            {
                var steps = stage.Value.Steps.TimeSteps.SelectMany(t => t.SymbolSteps.Select(s => "    " + t.Time + " min  " + s)).ToList();
                if (steps.Count == 0 && stage.Value.Start == MethodTime.Zero)
                    continue;
                text.AppendLine("  Stage " + stage.Key + (stage.Value.Start == MethodTime.Zero ? "" : " (starts " + stage.Value.Start + " min after the stage before)"));
                foreach (string step in steps)
                    text.AppendLine(step);
            }
            if (m_Stages.Values.All(s => s.Steps.TimeSteps.All(t => t.SymbolSteps.Count == 0)))
                text.AppendLine("  (no steps)");
            foreach (string error in Errors)
                text.AppendLine("  Task failed: " + error);
            return text.ToString();
        }

        /// <summary>Steps that run only while a condition holds (else the other steps).</summary>
        class IfBlockStep : SymbolStep
        {
            readonly string m_Condition;
            readonly ISymbolStep[] m_Then, m_Else;

            public IfBlockStep(EditMethod method, string condition, ISymbolStep[] thenSteps, ISymbolStep[] elseSteps) : base(method, method.SymbolTable, null)
            {
                m_Condition = condition;
                m_Then = thenSteps ?? new ISymbolStep[0];
                m_Else = elseSteps ?? new ISymbolStep[0];
            }

            public override string ToString() => "If " + m_Condition + " Then " + string.Join("; ", m_Then.Select(s => s.ToString()))
                + (m_Else.Length > 0 ? " Else " + string.Join("; ", m_Else.Select(s => s.ToString())) : "") + " EndIf";
        }
    }

    class DefineStageArgs : SmartXDefineStageArgs
    {
        readonly SmartXMethod m_Method;
        readonly SystemTaskCollection m_System;

        public DefineStageArgs(SmartXMethod method, SystemTaskCollection system)
        {
            m_Method = method;
            m_System = system;
        }

        public IStage FirstStage { get; private set; }
        public override ISystemTaskCollection SystemTasks => m_System;
        public override void RegisterStage(SmartStartupStage stage, MethodTime time) => RegisterStage(stage.ToString(), time);

        public override void RegisterStage(string stage, MethodTime time)
        {
            m_Method.Register(stage, time);
            if (FirstStage == null)
                FirstStage = m_Method.GetStage(stage);
        }
    }

    /// <summary>The waits the wizard itself adds: each gathers the compare clauses of the tasks into one Wait step.</summary>
    class SystemTaskCollection : ISystemTaskCollection
    {
        readonly List<WaitTask> m_Tasks = new List<WaitTask> { new WaitTask(SystemTaskId.CommonWait), new WaitTask(SystemTaskId.Suspend) };

        public ISystemTask Find(SystemTaskId id) => m_Tasks.FirstOrDefault(t => t.Id == id);

        public void WriteSteps(SmartXMethod method)
        {
            foreach (WaitTask task in m_Tasks.Where(t => t.Clauses.Count > 0))
            {
                try
                {
                    var wait = ((ISymbol)method.SymbolTable).Child("Wait") as ICommand
                        ?? throw new InvalidOperationException("The instrument has no Wait command.");
                    method.AddCommandStep(method.GetStage(task.Id.ToString()).TimeSteps[0], wait, string.Join(" and ", task.Clauses));
                }
                catch (Exception ex)
                {
                    method.Errors.Add(task.Id + ": " + ex.Message);
                }
            }
        }

        public IEnumerator<ISystemTask> GetEnumerator() => m_Tasks.Cast<ISystemTask>().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        class WaitTask : ICommonWaitTask
        {
            public WaitTask(SystemTaskId id) { Id = id; }
            public SystemTaskId Id { get; }
            public List<string> Clauses { get; } = new List<string>();
            public void AddCompareClause(INumericProperty property) => Clauses.Add((property ?? throw new ArgumentNullException(nameof(property))).Path);
            public void AddCompareClause(string expression) => Clauses.Add(expression ?? throw new ArgumentNullException(nameof(expression)));
        }
    }
}
