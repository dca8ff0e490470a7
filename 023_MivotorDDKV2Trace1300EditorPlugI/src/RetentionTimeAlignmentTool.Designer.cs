namespace Mivotor.DDK.V2.Trace1300.EditorPlugIn
{
	partial class RetentionTimeAlignmentTool
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RetentionTimeAlignmentTool));
            this.groupBoxColumnInformation = new System.Windows.Forms.GroupBox();
            this.labelPrecolumnInstalled = new System.Windows.Forms.Label();
            this.labelRangePrecolumnInternalDiameter = new System.Windows.Forms.Label();
            this.labelRangePrecolumnLength = new System.Windows.Forms.Label();
            this.checkBoxPrecolumnInstalled = new System.Windows.Forms.CheckBox();
            this.textBoxPrecolumnInternalDiameter = new System.Windows.Forms.TextBox();
            this.labelPrecolumnInternalDiameter = new System.Windows.Forms.Label();
            this.textBoxPrecolumnLength = new System.Windows.Forms.TextBox();
            this.labelPrecolumnLength = new System.Windows.Forms.Label();
            this.labelRangeFilmThickness = new System.Windows.Forms.Label();
            this.labelRangeColumnDiameter = new System.Windows.Forms.Label();
            this.labelRangeColumnLength = new System.Windows.Forms.Label();
            this.comboBoxPressureUnits = new System.Windows.Forms.ComboBox();
            this.comboBoxCarrierGas = new System.Windows.Forms.ComboBox();
            this.textBoxFilmThickness = new System.Windows.Forms.TextBox();
            this.labelFilmThickness = new System.Windows.Forms.Label();
            this.textBoxColumnDiameter = new System.Windows.Forms.TextBox();
            this.labelColumnDiameter = new System.Windows.Forms.Label();
            this.textBoxColumnLength = new System.Windows.Forms.TextBox();
            this.labelColumnLength = new System.Windows.Forms.Label();
            this.labelPressureUnits = new System.Windows.Forms.Label();
            this.labelCarrierGas = new System.Windows.Forms.Label();
            this.groupBoxMethodInformation = new System.Windows.Forms.GroupBox();
            this.labelVacuumCompensation = new System.Windows.Forms.Label();
            this.labelRangePressure = new System.Windows.Forms.Label();
            this.textBoxPressure = new System.Windows.Forms.TextBox();
            this.labelPressure = new System.Windows.Forms.Label();
            this.labelRangeOvenTemperature = new System.Windows.Forms.Label();
            this.labelRangeFlow = new System.Windows.Forms.Label();
            this.checkBoxVacuumCompensation = new System.Windows.Forms.CheckBox();
            this.textBoxOvenTemperature = new System.Windows.Forms.TextBox();
            this.labelOvenTemperature = new System.Windows.Forms.Label();
            this.textBoxFlow = new System.Windows.Forms.TextBox();
            this.labelFlow = new System.Windows.Forms.Label();
            this.comboBoxFlowMode = new System.Windows.Forms.ComboBox();
            this.labelFlowMode = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.labelRangeMeasuredRetentionTimeNC10 = new System.Windows.Forms.Label();
            this.labelRangeMeasuredRetentionTimeNC9 = new System.Windows.Forms.Label();
            this.labelRangeMeasuredRetentionTimeNC8 = new System.Windows.Forms.Label();
            this.labelUnitExtrapolatedVoidTime = new System.Windows.Forms.Label();
            this.labelRangeMeasuredVoidTime = new System.Windows.Forms.Label();
            this.labelUnitTheoreticalVoidTime = new System.Windows.Forms.Label();
            this.textBoxMeasuredRetentionTimeNC10 = new System.Windows.Forms.TextBox();
            this.labelMeasuredRetentionTimeNC10 = new System.Windows.Forms.Label();
            this.textBoxMeasuredRetentionTimeNC9 = new System.Windows.Forms.TextBox();
            this.labelMeasuredRetentionTimeNC9 = new System.Windows.Forms.Label();
            this.textBoxMeasuredRetentionTimeNC8 = new System.Windows.Forms.TextBox();
            this.labelMeasuredRetentionTimeNC8 = new System.Windows.Forms.Label();
            this.textBoxExtrapolatedVoidTime = new System.Windows.Forms.TextBox();
            this.labelExtrapolatedVoidTime = new System.Windows.Forms.Label();
            this.textBoxMeasuredVoidTime = new System.Windows.Forms.TextBox();
            this.labelMeasuredVoidTime = new System.Windows.Forms.Label();
            this.textBoxTheoreticalVoidTime = new System.Windows.Forms.TextBox();
            this.labelTheoreticalVoidTime = new System.Windows.Forms.Label();
            this.comboBoxVoidTimeDeterminationMethod = new System.Windows.Forms.ComboBox();
            this.labelVoidTimeDeterminationMethod = new System.Windows.Forms.Label();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.labelRangeTargetRetentionTimeNC10 = new System.Windows.Forms.Label();
            this.textBoxTargetRetentionTimeNC10 = new System.Windows.Forms.TextBox();
            this.labelTargetRetentionTimeNC10 = new System.Windows.Forms.Label();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.labelUnitCorrectedColumnInternalDiameter = new System.Windows.Forms.Label();
            this.textBoxCorrectedColumnInternalDiameter = new System.Windows.Forms.TextBox();
            this.labelCorrectedColumnInternalDiameter = new System.Windows.Forms.Label();
            this.labelUnitCorrectedColumnLength = new System.Windows.Forms.Label();
            this.textBoxCorrectedColumnLength = new System.Windows.Forms.TextBox();
            this.labelCorrectedColumnLength = new System.Windows.Forms.Label();
            this.labelUnitCalculatedPressure = new System.Windows.Forms.Label();
            this.textBoxCalculatedPressure = new System.Windows.Forms.TextBox();
            this.labelCalculatedPressure = new System.Windows.Forms.Label();
            this.labelUnitCalculatedFlow = new System.Windows.Forms.Label();
            this.textBoxCalculatedFlow = new System.Windows.Forms.TextBox();
            this.labelCalculatedFlow = new System.Windows.Forms.Label();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.buttonReset = new System.Windows.Forms.Button();
            this.groupBoxColumnInformation.SuspendLayout();
            this.groupBoxMethodInformation.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxColumnInformation
            // 
            this.groupBoxColumnInformation.Controls.Add(this.labelPrecolumnInstalled);
            this.groupBoxColumnInformation.Controls.Add(this.labelRangePrecolumnInternalDiameter);
            this.groupBoxColumnInformation.Controls.Add(this.labelRangePrecolumnLength);
            this.groupBoxColumnInformation.Controls.Add(this.checkBoxPrecolumnInstalled);
            this.groupBoxColumnInformation.Controls.Add(this.textBoxPrecolumnInternalDiameter);
            this.groupBoxColumnInformation.Controls.Add(this.labelPrecolumnInternalDiameter);
            this.groupBoxColumnInformation.Controls.Add(this.textBoxPrecolumnLength);
            this.groupBoxColumnInformation.Controls.Add(this.labelPrecolumnLength);
            this.groupBoxColumnInformation.Controls.Add(this.labelRangeFilmThickness);
            this.groupBoxColumnInformation.Controls.Add(this.labelRangeColumnDiameter);
            this.groupBoxColumnInformation.Controls.Add(this.labelRangeColumnLength);
            this.groupBoxColumnInformation.Controls.Add(this.comboBoxPressureUnits);
            this.groupBoxColumnInformation.Controls.Add(this.comboBoxCarrierGas);
            this.groupBoxColumnInformation.Controls.Add(this.textBoxFilmThickness);
            this.groupBoxColumnInformation.Controls.Add(this.labelFilmThickness);
            this.groupBoxColumnInformation.Controls.Add(this.textBoxColumnDiameter);
            this.groupBoxColumnInformation.Controls.Add(this.labelColumnDiameter);
            this.groupBoxColumnInformation.Controls.Add(this.textBoxColumnLength);
            this.groupBoxColumnInformation.Controls.Add(this.labelColumnLength);
            this.groupBoxColumnInformation.Controls.Add(this.labelPressureUnits);
            this.groupBoxColumnInformation.Controls.Add(this.labelCarrierGas);
            resources.ApplyResources(this.groupBoxColumnInformation, "groupBoxColumnInformation");
            this.groupBoxColumnInformation.Name = "groupBoxColumnInformation";
            this.groupBoxColumnInformation.TabStop = false;
            // 
            // labelPrecolumnInstalled
            // 
            resources.ApplyResources(this.labelPrecolumnInstalled, "labelPrecolumnInstalled");
            this.labelPrecolumnInstalled.Name = "labelPrecolumnInstalled";
            // 
            // labelRangePrecolumnInternalDiameter
            // 
            resources.ApplyResources(this.labelRangePrecolumnInternalDiameter, "labelRangePrecolumnInternalDiameter");
            this.labelRangePrecolumnInternalDiameter.Name = "labelRangePrecolumnInternalDiameter";
            // 
            // labelRangePrecolumnLength
            // 
            resources.ApplyResources(this.labelRangePrecolumnLength, "labelRangePrecolumnLength");
            this.labelRangePrecolumnLength.Name = "labelRangePrecolumnLength";
            // 
            // checkBoxPrecolumnInstalled
            // 
            resources.ApplyResources(this.checkBoxPrecolumnInstalled, "checkBoxPrecolumnInstalled");
            this.checkBoxPrecolumnInstalled.Name = "checkBoxPrecolumnInstalled";
            this.checkBoxPrecolumnInstalled.UseVisualStyleBackColor = true;
            // 
            // textBoxPrecolumnInternalDiameter
            // 
            resources.ApplyResources(this.textBoxPrecolumnInternalDiameter, "textBoxPrecolumnInternalDiameter");
            this.textBoxPrecolumnInternalDiameter.Name = "textBoxPrecolumnInternalDiameter";
            // 
            // labelPrecolumnInternalDiameter
            // 
            resources.ApplyResources(this.labelPrecolumnInternalDiameter, "labelPrecolumnInternalDiameter");
            this.labelPrecolumnInternalDiameter.Name = "labelPrecolumnInternalDiameter";
            // 
            // textBoxPrecolumnLength
            // 
            resources.ApplyResources(this.textBoxPrecolumnLength, "textBoxPrecolumnLength");
            this.textBoxPrecolumnLength.Name = "textBoxPrecolumnLength";
            // 
            // labelPrecolumnLength
            // 
            resources.ApplyResources(this.labelPrecolumnLength, "labelPrecolumnLength");
            this.labelPrecolumnLength.Name = "labelPrecolumnLength";
            // 
            // labelRangeFilmThickness
            // 
            resources.ApplyResources(this.labelRangeFilmThickness, "labelRangeFilmThickness");
            this.labelRangeFilmThickness.Name = "labelRangeFilmThickness";
            // 
            // labelRangeColumnDiameter
            // 
            resources.ApplyResources(this.labelRangeColumnDiameter, "labelRangeColumnDiameter");
            this.labelRangeColumnDiameter.Name = "labelRangeColumnDiameter";
            // 
            // labelRangeColumnLength
            // 
            resources.ApplyResources(this.labelRangeColumnLength, "labelRangeColumnLength");
            this.labelRangeColumnLength.Name = "labelRangeColumnLength";
            // 
            // comboBoxPressureUnits
            // 
            this.comboBoxPressureUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPressureUnits.FormattingEnabled = true;
            this.comboBoxPressureUnits.Items.AddRange(new object[] {
            resources.GetString("comboBoxPressureUnits.Items"),
            resources.GetString("comboBoxPressureUnits.Items1"),
            resources.GetString("comboBoxPressureUnits.Items2")});
            resources.ApplyResources(this.comboBoxPressureUnits, "comboBoxPressureUnits");
            this.comboBoxPressureUnits.Name = "comboBoxPressureUnits";
            // 
            // comboBoxCarrierGas
            // 
            this.comboBoxCarrierGas.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCarrierGas.FormattingEnabled = true;
            this.comboBoxCarrierGas.Items.AddRange(new object[] {
            resources.GetString("comboBoxCarrierGas.Items"),
            resources.GetString("comboBoxCarrierGas.Items1"),
            resources.GetString("comboBoxCarrierGas.Items2"),
            resources.GetString("comboBoxCarrierGas.Items3")});
            resources.ApplyResources(this.comboBoxCarrierGas, "comboBoxCarrierGas");
            this.comboBoxCarrierGas.Name = "comboBoxCarrierGas";
            // 
            // textBoxFilmThickness
            // 
            resources.ApplyResources(this.textBoxFilmThickness, "textBoxFilmThickness");
            this.textBoxFilmThickness.Name = "textBoxFilmThickness";
            // 
            // labelFilmThickness
            // 
            resources.ApplyResources(this.labelFilmThickness, "labelFilmThickness");
            this.labelFilmThickness.Name = "labelFilmThickness";
            // 
            // textBoxColumnDiameter
            // 
            resources.ApplyResources(this.textBoxColumnDiameter, "textBoxColumnDiameter");
            this.textBoxColumnDiameter.Name = "textBoxColumnDiameter";
            // 
            // labelColumnDiameter
            // 
            resources.ApplyResources(this.labelColumnDiameter, "labelColumnDiameter");
            this.labelColumnDiameter.Name = "labelColumnDiameter";
            // 
            // textBoxColumnLength
            // 
            resources.ApplyResources(this.textBoxColumnLength, "textBoxColumnLength");
            this.textBoxColumnLength.Name = "textBoxColumnLength";
            // 
            // labelColumnLength
            // 
            resources.ApplyResources(this.labelColumnLength, "labelColumnLength");
            this.labelColumnLength.Name = "labelColumnLength";
            // 
            // labelPressureUnits
            // 
            resources.ApplyResources(this.labelPressureUnits, "labelPressureUnits");
            this.labelPressureUnits.Name = "labelPressureUnits";
            // 
            // labelCarrierGas
            // 
            resources.ApplyResources(this.labelCarrierGas, "labelCarrierGas");
            this.labelCarrierGas.Name = "labelCarrierGas";
            // 
            // groupBoxMethodInformation
            // 
            this.groupBoxMethodInformation.Controls.Add(this.labelVacuumCompensation);
            this.groupBoxMethodInformation.Controls.Add(this.labelRangePressure);
            this.groupBoxMethodInformation.Controls.Add(this.textBoxPressure);
            this.groupBoxMethodInformation.Controls.Add(this.labelPressure);
            this.groupBoxMethodInformation.Controls.Add(this.labelRangeOvenTemperature);
            this.groupBoxMethodInformation.Controls.Add(this.labelRangeFlow);
            this.groupBoxMethodInformation.Controls.Add(this.checkBoxVacuumCompensation);
            this.groupBoxMethodInformation.Controls.Add(this.textBoxOvenTemperature);
            this.groupBoxMethodInformation.Controls.Add(this.labelOvenTemperature);
            this.groupBoxMethodInformation.Controls.Add(this.textBoxFlow);
            this.groupBoxMethodInformation.Controls.Add(this.labelFlow);
            this.groupBoxMethodInformation.Controls.Add(this.comboBoxFlowMode);
            this.groupBoxMethodInformation.Controls.Add(this.labelFlowMode);
            resources.ApplyResources(this.groupBoxMethodInformation, "groupBoxMethodInformation");
            this.groupBoxMethodInformation.Name = "groupBoxMethodInformation";
            this.groupBoxMethodInformation.TabStop = false;
            // 
            // labelVacuumCompensation
            // 
            resources.ApplyResources(this.labelVacuumCompensation, "labelVacuumCompensation");
            this.labelVacuumCompensation.Name = "labelVacuumCompensation";
            // 
            // labelRangePressure
            // 
            resources.ApplyResources(this.labelRangePressure, "labelRangePressure");
            this.labelRangePressure.Name = "labelRangePressure";
            // 
            // textBoxPressure
            // 
            resources.ApplyResources(this.textBoxPressure, "textBoxPressure");
            this.textBoxPressure.Name = "textBoxPressure";
            // 
            // labelPressure
            // 
            resources.ApplyResources(this.labelPressure, "labelPressure");
            this.labelPressure.Name = "labelPressure";
            // 
            // labelRangeOvenTemperature
            // 
            resources.ApplyResources(this.labelRangeOvenTemperature, "labelRangeOvenTemperature");
            this.labelRangeOvenTemperature.Name = "labelRangeOvenTemperature";
            // 
            // labelRangeFlow
            // 
            resources.ApplyResources(this.labelRangeFlow, "labelRangeFlow");
            this.labelRangeFlow.Name = "labelRangeFlow";
            // 
            // checkBoxVacuumCompensation
            // 
            resources.ApplyResources(this.checkBoxVacuumCompensation, "checkBoxVacuumCompensation");
            this.checkBoxVacuumCompensation.Name = "checkBoxVacuumCompensation";
            this.checkBoxVacuumCompensation.UseVisualStyleBackColor = true;
            // 
            // textBoxOvenTemperature
            // 
            resources.ApplyResources(this.textBoxOvenTemperature, "textBoxOvenTemperature");
            this.textBoxOvenTemperature.Name = "textBoxOvenTemperature";
            // 
            // labelOvenTemperature
            // 
            resources.ApplyResources(this.labelOvenTemperature, "labelOvenTemperature");
            this.labelOvenTemperature.Name = "labelOvenTemperature";
            // 
            // textBoxFlow
            // 
            resources.ApplyResources(this.textBoxFlow, "textBoxFlow");
            this.textBoxFlow.Name = "textBoxFlow";
            // 
            // labelFlow
            // 
            resources.ApplyResources(this.labelFlow, "labelFlow");
            this.labelFlow.Name = "labelFlow";
            // 
            // comboBoxFlowMode
            // 
            this.comboBoxFlowMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFlowMode.FormattingEnabled = true;
            this.comboBoxFlowMode.Items.AddRange(new object[] {
            resources.GetString("comboBoxFlowMode.Items"),
            resources.GetString("comboBoxFlowMode.Items1")});
            resources.ApplyResources(this.comboBoxFlowMode, "comboBoxFlowMode");
            this.comboBoxFlowMode.Name = "comboBoxFlowMode";
            // 
            // labelFlowMode
            // 
            resources.ApplyResources(this.labelFlowMode, "labelFlowMode");
            this.labelFlowMode.Name = "labelFlowMode";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.labelRangeMeasuredRetentionTimeNC10);
            this.groupBox4.Controls.Add(this.labelRangeMeasuredRetentionTimeNC9);
            this.groupBox4.Controls.Add(this.labelRangeMeasuredRetentionTimeNC8);
            this.groupBox4.Controls.Add(this.labelUnitExtrapolatedVoidTime);
            this.groupBox4.Controls.Add(this.labelRangeMeasuredVoidTime);
            this.groupBox4.Controls.Add(this.labelUnitTheoreticalVoidTime);
            this.groupBox4.Controls.Add(this.textBoxMeasuredRetentionTimeNC10);
            this.groupBox4.Controls.Add(this.labelMeasuredRetentionTimeNC10);
            this.groupBox4.Controls.Add(this.textBoxMeasuredRetentionTimeNC9);
            this.groupBox4.Controls.Add(this.labelMeasuredRetentionTimeNC9);
            this.groupBox4.Controls.Add(this.textBoxMeasuredRetentionTimeNC8);
            this.groupBox4.Controls.Add(this.labelMeasuredRetentionTimeNC8);
            this.groupBox4.Controls.Add(this.textBoxExtrapolatedVoidTime);
            this.groupBox4.Controls.Add(this.labelExtrapolatedVoidTime);
            this.groupBox4.Controls.Add(this.textBoxMeasuredVoidTime);
            this.groupBox4.Controls.Add(this.labelMeasuredVoidTime);
            this.groupBox4.Controls.Add(this.textBoxTheoreticalVoidTime);
            this.groupBox4.Controls.Add(this.labelTheoreticalVoidTime);
            this.groupBox4.Controls.Add(this.comboBoxVoidTimeDeterminationMethod);
            this.groupBox4.Controls.Add(this.labelVoidTimeDeterminationMethod);
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // labelRangeMeasuredRetentionTimeNC10
            // 
            resources.ApplyResources(this.labelRangeMeasuredRetentionTimeNC10, "labelRangeMeasuredRetentionTimeNC10");
            this.labelRangeMeasuredRetentionTimeNC10.Name = "labelRangeMeasuredRetentionTimeNC10";
            // 
            // labelRangeMeasuredRetentionTimeNC9
            // 
            resources.ApplyResources(this.labelRangeMeasuredRetentionTimeNC9, "labelRangeMeasuredRetentionTimeNC9");
            this.labelRangeMeasuredRetentionTimeNC9.Name = "labelRangeMeasuredRetentionTimeNC9";
            // 
            // labelRangeMeasuredRetentionTimeNC8
            // 
            resources.ApplyResources(this.labelRangeMeasuredRetentionTimeNC8, "labelRangeMeasuredRetentionTimeNC8");
            this.labelRangeMeasuredRetentionTimeNC8.Name = "labelRangeMeasuredRetentionTimeNC8";
            // 
            // labelUnitExtrapolatedVoidTime
            // 
            resources.ApplyResources(this.labelUnitExtrapolatedVoidTime, "labelUnitExtrapolatedVoidTime");
            this.labelUnitExtrapolatedVoidTime.Name = "labelUnitExtrapolatedVoidTime";
            // 
            // labelRangeMeasuredVoidTime
            // 
            resources.ApplyResources(this.labelRangeMeasuredVoidTime, "labelRangeMeasuredVoidTime");
            this.labelRangeMeasuredVoidTime.Name = "labelRangeMeasuredVoidTime";
            // 
            // labelUnitTheoreticalVoidTime
            // 
            resources.ApplyResources(this.labelUnitTheoreticalVoidTime, "labelUnitTheoreticalVoidTime");
            this.labelUnitTheoreticalVoidTime.Name = "labelUnitTheoreticalVoidTime";
            // 
            // textBoxMeasuredRetentionTimeNC10
            // 
            resources.ApplyResources(this.textBoxMeasuredRetentionTimeNC10, "textBoxMeasuredRetentionTimeNC10");
            this.textBoxMeasuredRetentionTimeNC10.Name = "textBoxMeasuredRetentionTimeNC10";
            // 
            // labelMeasuredRetentionTimeNC10
            // 
            resources.ApplyResources(this.labelMeasuredRetentionTimeNC10, "labelMeasuredRetentionTimeNC10");
            this.labelMeasuredRetentionTimeNC10.Name = "labelMeasuredRetentionTimeNC10";
            // 
            // textBoxMeasuredRetentionTimeNC9
            // 
            resources.ApplyResources(this.textBoxMeasuredRetentionTimeNC9, "textBoxMeasuredRetentionTimeNC9");
            this.textBoxMeasuredRetentionTimeNC9.Name = "textBoxMeasuredRetentionTimeNC9";
            // 
            // labelMeasuredRetentionTimeNC9
            // 
            resources.ApplyResources(this.labelMeasuredRetentionTimeNC9, "labelMeasuredRetentionTimeNC9");
            this.labelMeasuredRetentionTimeNC9.Name = "labelMeasuredRetentionTimeNC9";
            // 
            // textBoxMeasuredRetentionTimeNC8
            // 
            resources.ApplyResources(this.textBoxMeasuredRetentionTimeNC8, "textBoxMeasuredRetentionTimeNC8");
            this.textBoxMeasuredRetentionTimeNC8.Name = "textBoxMeasuredRetentionTimeNC8";
            // 
            // labelMeasuredRetentionTimeNC8
            // 
            resources.ApplyResources(this.labelMeasuredRetentionTimeNC8, "labelMeasuredRetentionTimeNC8");
            this.labelMeasuredRetentionTimeNC8.Name = "labelMeasuredRetentionTimeNC8";
            // 
            // textBoxExtrapolatedVoidTime
            // 
            resources.ApplyResources(this.textBoxExtrapolatedVoidTime, "textBoxExtrapolatedVoidTime");
            this.textBoxExtrapolatedVoidTime.Name = "textBoxExtrapolatedVoidTime";
            this.textBoxExtrapolatedVoidTime.ReadOnly = true;
            // 
            // labelExtrapolatedVoidTime
            // 
            resources.ApplyResources(this.labelExtrapolatedVoidTime, "labelExtrapolatedVoidTime");
            this.labelExtrapolatedVoidTime.Name = "labelExtrapolatedVoidTime";
            // 
            // textBoxMeasuredVoidTime
            // 
            resources.ApplyResources(this.textBoxMeasuredVoidTime, "textBoxMeasuredVoidTime");
            this.textBoxMeasuredVoidTime.Name = "textBoxMeasuredVoidTime";
            // 
            // labelMeasuredVoidTime
            // 
            resources.ApplyResources(this.labelMeasuredVoidTime, "labelMeasuredVoidTime");
            this.labelMeasuredVoidTime.Name = "labelMeasuredVoidTime";
            // 
            // textBoxTheoreticalVoidTime
            // 
            resources.ApplyResources(this.textBoxTheoreticalVoidTime, "textBoxTheoreticalVoidTime");
            this.textBoxTheoreticalVoidTime.Name = "textBoxTheoreticalVoidTime";
            this.textBoxTheoreticalVoidTime.ReadOnly = true;
            // 
            // labelTheoreticalVoidTime
            // 
            resources.ApplyResources(this.labelTheoreticalVoidTime, "labelTheoreticalVoidTime");
            this.labelTheoreticalVoidTime.Name = "labelTheoreticalVoidTime";
            // 
            // comboBoxVoidTimeDeterminationMethod
            // 
            this.comboBoxVoidTimeDeterminationMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxVoidTimeDeterminationMethod.FormattingEnabled = true;
            this.comboBoxVoidTimeDeterminationMethod.Items.AddRange(new object[] {
            resources.GetString("comboBoxVoidTimeDeterminationMethod.Items"),
            resources.GetString("comboBoxVoidTimeDeterminationMethod.Items1")});
            resources.ApplyResources(this.comboBoxVoidTimeDeterminationMethod, "comboBoxVoidTimeDeterminationMethod");
            this.comboBoxVoidTimeDeterminationMethod.Name = "comboBoxVoidTimeDeterminationMethod";
            // 
            // labelVoidTimeDeterminationMethod
            // 
            resources.ApplyResources(this.labelVoidTimeDeterminationMethod, "labelVoidTimeDeterminationMethod");
            this.labelVoidTimeDeterminationMethod.Name = "labelVoidTimeDeterminationMethod";
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.labelRangeTargetRetentionTimeNC10);
            this.groupBox5.Controls.Add(this.textBoxTargetRetentionTimeNC10);
            this.groupBox5.Controls.Add(this.labelTargetRetentionTimeNC10);
            resources.ApplyResources(this.groupBox5, "groupBox5");
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.TabStop = false;
            // 
            // labelRangeTargetRetentionTimeNC10
            // 
            resources.ApplyResources(this.labelRangeTargetRetentionTimeNC10, "labelRangeTargetRetentionTimeNC10");
            this.labelRangeTargetRetentionTimeNC10.Name = "labelRangeTargetRetentionTimeNC10";
            // 
            // textBoxTargetRetentionTimeNC10
            // 
            resources.ApplyResources(this.textBoxTargetRetentionTimeNC10, "textBoxTargetRetentionTimeNC10");
            this.textBoxTargetRetentionTimeNC10.Name = "textBoxTargetRetentionTimeNC10";
            // 
            // labelTargetRetentionTimeNC10
            // 
            resources.ApplyResources(this.labelTargetRetentionTimeNC10, "labelTargetRetentionTimeNC10");
            this.labelTargetRetentionTimeNC10.Name = "labelTargetRetentionTimeNC10";
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.labelUnitCorrectedColumnInternalDiameter);
            this.groupBox6.Controls.Add(this.textBoxCorrectedColumnInternalDiameter);
            this.groupBox6.Controls.Add(this.labelCorrectedColumnInternalDiameter);
            this.groupBox6.Controls.Add(this.labelUnitCorrectedColumnLength);
            this.groupBox6.Controls.Add(this.textBoxCorrectedColumnLength);
            this.groupBox6.Controls.Add(this.labelCorrectedColumnLength);
            this.groupBox6.Controls.Add(this.labelUnitCalculatedPressure);
            this.groupBox6.Controls.Add(this.textBoxCalculatedPressure);
            this.groupBox6.Controls.Add(this.labelCalculatedPressure);
            this.groupBox6.Controls.Add(this.labelUnitCalculatedFlow);
            this.groupBox6.Controls.Add(this.textBoxCalculatedFlow);
            this.groupBox6.Controls.Add(this.labelCalculatedFlow);
            resources.ApplyResources(this.groupBox6, "groupBox6");
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.TabStop = false;
            // 
            // labelUnitCorrectedColumnInternalDiameter
            // 
            resources.ApplyResources(this.labelUnitCorrectedColumnInternalDiameter, "labelUnitCorrectedColumnInternalDiameter");
            this.labelUnitCorrectedColumnInternalDiameter.Name = "labelUnitCorrectedColumnInternalDiameter";
            // 
            // textBoxCorrectedColumnInternalDiameter
            // 
            resources.ApplyResources(this.textBoxCorrectedColumnInternalDiameter, "textBoxCorrectedColumnInternalDiameter");
            this.textBoxCorrectedColumnInternalDiameter.Name = "textBoxCorrectedColumnInternalDiameter";
            this.textBoxCorrectedColumnInternalDiameter.ReadOnly = true;
            // 
            // labelCorrectedColumnInternalDiameter
            // 
            resources.ApplyResources(this.labelCorrectedColumnInternalDiameter, "labelCorrectedColumnInternalDiameter");
            this.labelCorrectedColumnInternalDiameter.Name = "labelCorrectedColumnInternalDiameter";
            // 
            // labelUnitCorrectedColumnLength
            // 
            resources.ApplyResources(this.labelUnitCorrectedColumnLength, "labelUnitCorrectedColumnLength");
            this.labelUnitCorrectedColumnLength.Name = "labelUnitCorrectedColumnLength";
            // 
            // textBoxCorrectedColumnLength
            // 
            resources.ApplyResources(this.textBoxCorrectedColumnLength, "textBoxCorrectedColumnLength");
            this.textBoxCorrectedColumnLength.Name = "textBoxCorrectedColumnLength";
            this.textBoxCorrectedColumnLength.ReadOnly = true;
            // 
            // labelCorrectedColumnLength
            // 
            resources.ApplyResources(this.labelCorrectedColumnLength, "labelCorrectedColumnLength");
            this.labelCorrectedColumnLength.Name = "labelCorrectedColumnLength";
            // 
            // labelUnitCalculatedPressure
            // 
            resources.ApplyResources(this.labelUnitCalculatedPressure, "labelUnitCalculatedPressure");
            this.labelUnitCalculatedPressure.Name = "labelUnitCalculatedPressure";
            // 
            // textBoxCalculatedPressure
            // 
            resources.ApplyResources(this.textBoxCalculatedPressure, "textBoxCalculatedPressure");
            this.textBoxCalculatedPressure.Name = "textBoxCalculatedPressure";
            this.textBoxCalculatedPressure.ReadOnly = true;
            // 
            // labelCalculatedPressure
            // 
            resources.ApplyResources(this.labelCalculatedPressure, "labelCalculatedPressure");
            this.labelCalculatedPressure.Name = "labelCalculatedPressure";
            // 
            // labelUnitCalculatedFlow
            // 
            resources.ApplyResources(this.labelUnitCalculatedFlow, "labelUnitCalculatedFlow");
            this.labelUnitCalculatedFlow.Name = "labelUnitCalculatedFlow";
            // 
            // textBoxCalculatedFlow
            // 
            resources.ApplyResources(this.textBoxCalculatedFlow, "textBoxCalculatedFlow");
            this.textBoxCalculatedFlow.Name = "textBoxCalculatedFlow";
            this.textBoxCalculatedFlow.ReadOnly = true;
            // 
            // labelCalculatedFlow
            // 
            resources.ApplyResources(this.labelCalculatedFlow, "labelCalculatedFlow");
            this.labelCalculatedFlow.Name = "labelCalculatedFlow";
            // 
            // buttonOk
            // 
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonHelp
            // 
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.UseVisualStyleBackColor = true;
            // 
            // buttonReset
            // 
            resources.ApplyResources(this.buttonReset, "buttonReset");
            this.buttonReset.Name = "buttonReset";
            this.buttonReset.UseVisualStyleBackColor = true;
            this.buttonReset.Click += new System.EventHandler(this.OnButtonResetClick);
            // 
            // RetentionTimeAlignmentTool
            // 
            this.AcceptButton = this.buttonOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonReset);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.groupBox6);
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBoxMethodInformation);
            this.Controls.Add(this.groupBoxColumnInformation);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RetentionTimeAlignmentTool";
            this.groupBoxColumnInformation.ResumeLayout(false);
            this.groupBoxColumnInformation.PerformLayout();
            this.groupBoxMethodInformation.ResumeLayout(false);
            this.groupBoxMethodInformation.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.GroupBox groupBoxColumnInformation;
		private System.Windows.Forms.ComboBox comboBoxPressureUnits;
		private System.Windows.Forms.ComboBox comboBoxCarrierGas;
		private System.Windows.Forms.TextBox textBoxFilmThickness;
		private System.Windows.Forms.Label labelFilmThickness;
		private System.Windows.Forms.TextBox textBoxColumnDiameter;
		private System.Windows.Forms.Label labelColumnDiameter;
		private System.Windows.Forms.TextBox textBoxColumnLength;
		private System.Windows.Forms.Label labelColumnLength;
		private System.Windows.Forms.Label labelPressureUnits;
		private System.Windows.Forms.Label labelCarrierGas;
		private System.Windows.Forms.GroupBox groupBoxMethodInformation;
		private System.Windows.Forms.TextBox textBoxOvenTemperature;
		private System.Windows.Forms.Label labelOvenTemperature;
		private System.Windows.Forms.TextBox textBoxFlow;
		private System.Windows.Forms.Label labelFlow;
		private System.Windows.Forms.ComboBox comboBoxFlowMode;
		private System.Windows.Forms.Label labelFlowMode;
		private System.Windows.Forms.Label labelRangePrecolumnInternalDiameter;
		private System.Windows.Forms.Label labelRangePrecolumnLength;
		private System.Windows.Forms.CheckBox checkBoxPrecolumnInstalled;
		private System.Windows.Forms.TextBox textBoxPrecolumnInternalDiameter;
		private System.Windows.Forms.Label labelPrecolumnInternalDiameter;
		private System.Windows.Forms.TextBox textBoxPrecolumnLength;
		private System.Windows.Forms.Label labelPrecolumnLength;
		private System.Windows.Forms.Label labelRangeFilmThickness;
		private System.Windows.Forms.Label labelRangeColumnDiameter;
		private System.Windows.Forms.Label labelRangeColumnLength;
		private System.Windows.Forms.Label labelRangePressure;
		private System.Windows.Forms.TextBox textBoxPressure;
		private System.Windows.Forms.Label labelPressure;
		private System.Windows.Forms.Label labelRangeOvenTemperature;
		private System.Windows.Forms.Label labelRangeFlow;
		private System.Windows.Forms.CheckBox checkBoxVacuumCompensation;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.Label labelRangeMeasuredRetentionTimeNC10;
		private System.Windows.Forms.Label labelRangeMeasuredRetentionTimeNC9;
		private System.Windows.Forms.Label labelRangeMeasuredRetentionTimeNC8;
		private System.Windows.Forms.Label labelUnitExtrapolatedVoidTime;
		private System.Windows.Forms.Label labelRangeMeasuredVoidTime;
		private System.Windows.Forms.Label labelUnitTheoreticalVoidTime;
		private System.Windows.Forms.TextBox textBoxMeasuredRetentionTimeNC10;
		private System.Windows.Forms.Label labelMeasuredRetentionTimeNC10;
		private System.Windows.Forms.TextBox textBoxMeasuredRetentionTimeNC9;
		private System.Windows.Forms.Label labelMeasuredRetentionTimeNC9;
		private System.Windows.Forms.TextBox textBoxMeasuredRetentionTimeNC8;
		private System.Windows.Forms.Label labelMeasuredRetentionTimeNC8;
		private System.Windows.Forms.TextBox textBoxExtrapolatedVoidTime;
		private System.Windows.Forms.Label labelExtrapolatedVoidTime;
		private System.Windows.Forms.TextBox textBoxMeasuredVoidTime;
		private System.Windows.Forms.Label labelMeasuredVoidTime;
		private System.Windows.Forms.TextBox textBoxTheoreticalVoidTime;
		private System.Windows.Forms.Label labelTheoreticalVoidTime;
		private System.Windows.Forms.ComboBox comboBoxVoidTimeDeterminationMethod;
		private System.Windows.Forms.Label labelVoidTimeDeterminationMethod;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.Label labelRangeTargetRetentionTimeNC10;
		private System.Windows.Forms.TextBox textBoxTargetRetentionTimeNC10;
		private System.Windows.Forms.Label labelTargetRetentionTimeNC10;
		private System.Windows.Forms.GroupBox groupBox6;
		private System.Windows.Forms.Label labelUnitCorrectedColumnInternalDiameter;
		private System.Windows.Forms.TextBox textBoxCorrectedColumnInternalDiameter;
		private System.Windows.Forms.Label labelCorrectedColumnInternalDiameter;
		private System.Windows.Forms.Label labelUnitCorrectedColumnLength;
		private System.Windows.Forms.TextBox textBoxCorrectedColumnLength;
		private System.Windows.Forms.Label labelCorrectedColumnLength;
		private System.Windows.Forms.Label labelUnitCalculatedPressure;
		private System.Windows.Forms.TextBox textBoxCalculatedPressure;
		private System.Windows.Forms.Label labelCalculatedPressure;
		private System.Windows.Forms.Label labelUnitCalculatedFlow;
		private System.Windows.Forms.TextBox textBoxCalculatedFlow;
		private System.Windows.Forms.Label labelCalculatedFlow;
		private System.Windows.Forms.Label labelPrecolumnInstalled;
		private System.Windows.Forms.Label labelVacuumCompensation;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonHelp;
        private System.Windows.Forms.Button buttonReset;
    }
}
