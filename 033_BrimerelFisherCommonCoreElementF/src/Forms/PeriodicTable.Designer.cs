namespace BrimerelFisher.CommonCore.ElementFormsControls.Forms
{
    public partial class PeriodicTable
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PeriodicTable));
            this.listBoxElements = new System.Windows.Forms.ListBox();
            this.lblElements = new System.Windows.Forms.Label();
            this.lblIsotopes = new System.Windows.Forms.Label();
            this.dataGridViewIsotopes = new System.Windows.Forms.DataGridView();
            this.lblSelectedIsotopes = new System.Windows.Forms.Label();
            this.txtSelectedIsotope = new System.Windows.Forms.TextBox();
            this.lblMinNumber = new System.Windows.Forms.Label();
            this.lblMaxNumber = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnAddToList = new System.Windows.Forms.Button();
            this.panelPeriodicTable = new System.Windows.Forms.Panel();
            this.btnMonoIsotopic = new System.Windows.Forms.Button();
            this.btnMultiIsotopic = new System.Windows.Forms.Button();
            this.btnLu = new System.Windows.Forms.Button();
            this.btnYb = new System.Windows.Forms.Button();
            this.btnTm = new System.Windows.Forms.Button();
            this.btnEr = new System.Windows.Forms.Button();
            this.btnHo = new System.Windows.Forms.Button();
            this.btnDy = new System.Windows.Forms.Button();
            this.btnPr = new System.Windows.Forms.Button();
            this.btnCe = new System.Windows.Forms.Button();
            this.btnTb = new System.Windows.Forms.Button();
            this.btnGd = new System.Windows.Forms.Button();
            this.btnEu = new System.Windows.Forms.Button();
            this.btnSm = new System.Windows.Forms.Button();
            this.btnPm = new System.Windows.Forms.Button();
            this.btnNd = new System.Windows.Forms.Button();
            this.Lr = new System.Windows.Forms.Button();
            this.btnNo = new System.Windows.Forms.Button();
            this.btnMd = new System.Windows.Forms.Button();
            this.btnFm = new System.Windows.Forms.Button();
            this.btnEs = new System.Windows.Forms.Button();
            this.btnCf = new System.Windows.Forms.Button();
            this.btnPa = new System.Windows.Forms.Button();
            this.btnTh = new System.Windows.Forms.Button();
            this.btnBk = new System.Windows.Forms.Button();
            this.btnCm = new System.Windows.Forms.Button();
            this.btnAm = new System.Windows.Forms.Button();
            this.btnPu = new System.Windows.Forms.Button();
            this.btnNp = new System.Windows.Forms.Button();
            this.btnU = new System.Windows.Forms.Button();
            this.btnAc = new System.Windows.Forms.Button();
            this.btnRa = new System.Windows.Forms.Button();
            this.btnFr = new System.Windows.Forms.Button();
            this.btnRn = new System.Windows.Forms.Button();
            this.btnAt = new System.Windows.Forms.Button();
            this.btnPo = new System.Windows.Forms.Button();
            this.btnBi = new System.Windows.Forms.Button();
            this.btnPb = new System.Windows.Forms.Button();
            this.btnTl = new System.Windows.Forms.Button();
            this.btnW = new System.Windows.Forms.Button();
            this.btnTa = new System.Windows.Forms.Button();
            this.btnHf = new System.Windows.Forms.Button();
            this.btnLa = new System.Windows.Forms.Button();
            this.btnHg = new System.Windows.Forms.Button();
            this.btnAu = new System.Windows.Forms.Button();
            this.btnPt = new System.Windows.Forms.Button();
            this.btnIr = new System.Windows.Forms.Button();
            this.btnOs = new System.Windows.Forms.Button();
            this.btnRe = new System.Windows.Forms.Button();
            this.btnBa = new System.Windows.Forms.Button();
            this.btnCs = new System.Windows.Forms.Button();
            this.btnXe = new System.Windows.Forms.Button();
            this.btnI = new System.Windows.Forms.Button();
            this.btnTe = new System.Windows.Forms.Button();
            this.btnSb = new System.Windows.Forms.Button();
            this.btnSn = new System.Windows.Forms.Button();
            this.btnIn = new System.Windows.Forms.Button();
            this.btnMo = new System.Windows.Forms.Button();
            this.btnNb = new System.Windows.Forms.Button();
            this.btnZr = new System.Windows.Forms.Button();
            this.btnY = new System.Windows.Forms.Button();
            this.btnCd = new System.Windows.Forms.Button();
            this.btnAg = new System.Windows.Forms.Button();
            this.btnPd = new System.Windows.Forms.Button();
            this.btnRh = new System.Windows.Forms.Button();
            this.btnRu = new System.Windows.Forms.Button();
            this.btnTc = new System.Windows.Forms.Button();
            this.btnSr = new System.Windows.Forms.Button();
            this.btnRb = new System.Windows.Forms.Button();
            this.btnKr = new System.Windows.Forms.Button();
            this.btnBr = new System.Windows.Forms.Button();
            this.btnSe = new System.Windows.Forms.Button();
            this.btnAs = new System.Windows.Forms.Button();
            this.btnGe = new System.Windows.Forms.Button();
            this.btnGa = new System.Windows.Forms.Button();
            this.btnCr = new System.Windows.Forms.Button();
            this.btnV = new System.Windows.Forms.Button();
            this.btnTi = new System.Windows.Forms.Button();
            this.btnSc = new System.Windows.Forms.Button();
            this.btnZn = new System.Windows.Forms.Button();
            this.btnCu = new System.Windows.Forms.Button();
            this.btnNi = new System.Windows.Forms.Button();
            this.btnCo = new System.Windows.Forms.Button();
            this.btnFe = new System.Windows.Forms.Button();
            this.btnMn = new System.Windows.Forms.Button();
            this.btnCa = new System.Windows.Forms.Button();
            this.btnK = new System.Windows.Forms.Button();
            this.btnAr = new System.Windows.Forms.Button();
            this.btnCl = new System.Windows.Forms.Button();
            this.btnS = new System.Windows.Forms.Button();
            this.btnP = new System.Windows.Forms.Button();
            this.btnSi = new System.Windows.Forms.Button();
            this.btnAl = new System.Windows.Forms.Button();
            this.btnMg = new System.Windows.Forms.Button();
            this.btnNa = new System.Windows.Forms.Button();
            this.btnNe = new System.Windows.Forms.Button();
            this.btnF = new System.Windows.Forms.Button();
            this.btnO = new System.Windows.Forms.Button();
            this.btnN = new System.Windows.Forms.Button();
            this.btnC = new System.Windows.Forms.Button();
            this.btnB = new System.Windows.Forms.Button();
            this.btnBe = new System.Windows.Forms.Button();
            this.btnLi = new System.Windows.Forms.Button();
            this.btnHe = new System.Windows.Forms.Button();
            this.btnH = new System.Windows.Forms.Button();
            this.lblPeriodicTable = new System.Windows.Forms.Label();
            this.toolTipIsotopes = new System.Windows.Forms.ToolTip(this.components);
            this.integerControlMinNumber = new System.Windows.Forms.NumericUpDown();
            this.integerControlMaxNumber = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewIsotopes)).BeginInit();
            this.panelPeriodicTable.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.integerControlMinNumber)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.integerControlMaxNumber)).BeginInit();
            this.SuspendLayout();
            // 
            // listBoxElements
            // 
            this.listBoxElements.FormattingEnabled = true;
            resources.ApplyResources(this.listBoxElements, "listBoxElements");
            this.listBoxElements.Name = "listBoxElements";
            this.listBoxElements.SelectedIndexChanged += new System.EventHandler(this.listBoxElements_SelectedIndexChanged);
            // 
            // lblElements
            // 
            resources.ApplyResources(this.lblElements, "lblElements");
            this.lblElements.Name = "lblElements";
            // 
            // lblIsotopes
            // 
            resources.ApplyResources(this.lblIsotopes, "lblIsotopes");
            this.lblIsotopes.Name = "lblIsotopes";
            // 
            // dataGridViewIsotopes
            // 
            this.dataGridViewIsotopes.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.dataGridViewIsotopes, "dataGridViewIsotopes");
            this.dataGridViewIsotopes.Name = "dataGridViewIsotopes";
            this.dataGridViewIsotopes.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewIsotopes_CellClick);
            // 
            // lblSelectedIsotopes
            // 
            resources.ApplyResources(this.lblSelectedIsotopes, "lblSelectedIsotopes");
            this.lblSelectedIsotopes.Name = "lblSelectedIsotopes";
            // 
            // txtSelectedIsotope
            // 
            resources.ApplyResources(this.txtSelectedIsotope, "txtSelectedIsotope");
            this.txtSelectedIsotope.Name = "txtSelectedIsotope";
            // 
            // lblMinNumber
            // 
            resources.ApplyResources(this.lblMinNumber, "lblMinNumber");
            this.lblMinNumber.Name = "lblMinNumber";
            // 
            // lblMaxNumber
            // 
            resources.ApplyResources(this.lblMaxNumber, "lblMaxNumber");
            this.lblMaxNumber.Name = "lblMaxNumber";
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnDelete
            // 
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnHelp
            // 
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.UseVisualStyleBackColor = true;
            // 
            // btnAddToList
            // 
            resources.ApplyResources(this.btnAddToList, "btnAddToList");
            this.btnAddToList.Name = "btnAddToList";
            this.btnAddToList.UseVisualStyleBackColor = true;
            this.btnAddToList.Click += new System.EventHandler(this.btnAddToList_Click);
            // 
            // panelPeriodicTable
            // 
            this.panelPeriodicTable.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelPeriodicTable.Controls.Add(this.btnMonoIsotopic);
            this.panelPeriodicTable.Controls.Add(this.btnMultiIsotopic);
            this.panelPeriodicTable.Controls.Add(this.btnLu);
            this.panelPeriodicTable.Controls.Add(this.btnYb);
            this.panelPeriodicTable.Controls.Add(this.btnTm);
            this.panelPeriodicTable.Controls.Add(this.btnEr);
            this.panelPeriodicTable.Controls.Add(this.btnHo);
            this.panelPeriodicTable.Controls.Add(this.btnDy);
            this.panelPeriodicTable.Controls.Add(this.btnPr);
            this.panelPeriodicTable.Controls.Add(this.btnCe);
            this.panelPeriodicTable.Controls.Add(this.btnTb);
            this.panelPeriodicTable.Controls.Add(this.btnGd);
            this.panelPeriodicTable.Controls.Add(this.btnEu);
            this.panelPeriodicTable.Controls.Add(this.btnSm);
            this.panelPeriodicTable.Controls.Add(this.btnPm);
            this.panelPeriodicTable.Controls.Add(this.btnNd);
            this.panelPeriodicTable.Controls.Add(this.Lr);
            this.panelPeriodicTable.Controls.Add(this.btnNo);
            this.panelPeriodicTable.Controls.Add(this.btnMd);
            this.panelPeriodicTable.Controls.Add(this.btnFm);
            this.panelPeriodicTable.Controls.Add(this.btnEs);
            this.panelPeriodicTable.Controls.Add(this.btnCf);
            this.panelPeriodicTable.Controls.Add(this.btnPa);
            this.panelPeriodicTable.Controls.Add(this.btnTh);
            this.panelPeriodicTable.Controls.Add(this.btnBk);
            this.panelPeriodicTable.Controls.Add(this.btnCm);
            this.panelPeriodicTable.Controls.Add(this.btnAm);
            this.panelPeriodicTable.Controls.Add(this.btnPu);
            this.panelPeriodicTable.Controls.Add(this.btnNp);
            this.panelPeriodicTable.Controls.Add(this.btnU);
            this.panelPeriodicTable.Controls.Add(this.btnAc);
            this.panelPeriodicTable.Controls.Add(this.btnRa);
            this.panelPeriodicTable.Controls.Add(this.btnFr);
            this.panelPeriodicTable.Controls.Add(this.btnRn);
            this.panelPeriodicTable.Controls.Add(this.btnAt);
            this.panelPeriodicTable.Controls.Add(this.btnPo);
            this.panelPeriodicTable.Controls.Add(this.btnBi);
            this.panelPeriodicTable.Controls.Add(this.btnPb);
            this.panelPeriodicTable.Controls.Add(this.btnTl);
            this.panelPeriodicTable.Controls.Add(this.btnW);
            this.panelPeriodicTable.Controls.Add(this.btnTa);
            this.panelPeriodicTable.Controls.Add(this.btnHf);
            this.panelPeriodicTable.Controls.Add(this.btnLa);
            this.panelPeriodicTable.Controls.Add(this.btnHg);
            this.panelPeriodicTable.Controls.Add(this.btnAu);
            this.panelPeriodicTable.Controls.Add(this.btnPt);
            this.panelPeriodicTable.Controls.Add(this.btnIr);
            this.panelPeriodicTable.Controls.Add(this.btnOs);
            this.panelPeriodicTable.Controls.Add(this.btnRe);
            this.panelPeriodicTable.Controls.Add(this.btnBa);
            this.panelPeriodicTable.Controls.Add(this.btnCs);
            this.panelPeriodicTable.Controls.Add(this.btnXe);
            this.panelPeriodicTable.Controls.Add(this.btnI);
            this.panelPeriodicTable.Controls.Add(this.btnTe);
            this.panelPeriodicTable.Controls.Add(this.btnSb);
            this.panelPeriodicTable.Controls.Add(this.btnSn);
            this.panelPeriodicTable.Controls.Add(this.btnIn);
            this.panelPeriodicTable.Controls.Add(this.btnMo);
            this.panelPeriodicTable.Controls.Add(this.btnNb);
            this.panelPeriodicTable.Controls.Add(this.btnZr);
            this.panelPeriodicTable.Controls.Add(this.btnY);
            this.panelPeriodicTable.Controls.Add(this.btnCd);
            this.panelPeriodicTable.Controls.Add(this.btnAg);
            this.panelPeriodicTable.Controls.Add(this.btnPd);
            this.panelPeriodicTable.Controls.Add(this.btnRh);
            this.panelPeriodicTable.Controls.Add(this.btnRu);
            this.panelPeriodicTable.Controls.Add(this.btnTc);
            this.panelPeriodicTable.Controls.Add(this.btnSr);
            this.panelPeriodicTable.Controls.Add(this.btnRb);
            this.panelPeriodicTable.Controls.Add(this.btnKr);
            this.panelPeriodicTable.Controls.Add(this.btnBr);
            this.panelPeriodicTable.Controls.Add(this.btnSe);
            this.panelPeriodicTable.Controls.Add(this.btnAs);
            this.panelPeriodicTable.Controls.Add(this.btnGe);
            this.panelPeriodicTable.Controls.Add(this.btnGa);
            this.panelPeriodicTable.Controls.Add(this.btnCr);
            this.panelPeriodicTable.Controls.Add(this.btnV);
            this.panelPeriodicTable.Controls.Add(this.btnTi);
            this.panelPeriodicTable.Controls.Add(this.btnSc);
            this.panelPeriodicTable.Controls.Add(this.btnZn);
            this.panelPeriodicTable.Controls.Add(this.btnCu);
            this.panelPeriodicTable.Controls.Add(this.btnNi);
            this.panelPeriodicTable.Controls.Add(this.btnCo);
            this.panelPeriodicTable.Controls.Add(this.btnFe);
            this.panelPeriodicTable.Controls.Add(this.btnMn);
            this.panelPeriodicTable.Controls.Add(this.btnCa);
            this.panelPeriodicTable.Controls.Add(this.btnK);
            this.panelPeriodicTable.Controls.Add(this.btnAr);
            this.panelPeriodicTable.Controls.Add(this.btnCl);
            this.panelPeriodicTable.Controls.Add(this.btnS);
            this.panelPeriodicTable.Controls.Add(this.btnP);
            this.panelPeriodicTable.Controls.Add(this.btnSi);
            this.panelPeriodicTable.Controls.Add(this.btnAl);
            this.panelPeriodicTable.Controls.Add(this.btnMg);
            this.panelPeriodicTable.Controls.Add(this.btnNa);
            this.panelPeriodicTable.Controls.Add(this.btnNe);
            this.panelPeriodicTable.Controls.Add(this.btnF);
            this.panelPeriodicTable.Controls.Add(this.btnO);
            this.panelPeriodicTable.Controls.Add(this.btnN);
            this.panelPeriodicTable.Controls.Add(this.btnC);
            this.panelPeriodicTable.Controls.Add(this.btnB);
            this.panelPeriodicTable.Controls.Add(this.btnBe);
            this.panelPeriodicTable.Controls.Add(this.btnLi);
            this.panelPeriodicTable.Controls.Add(this.btnHe);
            this.panelPeriodicTable.Controls.Add(this.btnH);
            this.panelPeriodicTable.Controls.Add(this.lblPeriodicTable);
            resources.ApplyResources(this.panelPeriodicTable, "panelPeriodicTable");
            this.panelPeriodicTable.Name = "panelPeriodicTable";
            // 
            // btnMonoIsotopic
            // 
            resources.ApplyResources(this.btnMonoIsotopic, "btnMonoIsotopic");
            this.btnMonoIsotopic.Name = "btnMonoIsotopic";
            this.btnMonoIsotopic.Tag = "Skip";
            this.btnMonoIsotopic.UseVisualStyleBackColor = true;
            this.btnMonoIsotopic.Paint += new System.Windows.Forms.PaintEventHandler(this.btnMonoIsotopic_Paint);
            this.btnMonoIsotopic.Click += new System.EventHandler(this.btnMonoIsotopic_Click);
            // 
            // btnMultiIsotopic
            // 
            resources.ApplyResources(this.btnMultiIsotopic, "btnMultiIsotopic");
            this.btnMultiIsotopic.Name = "btnMultiIsotopic";
            this.btnMultiIsotopic.Tag = "Skip";
            this.btnMultiIsotopic.UseVisualStyleBackColor = true;
            this.btnMultiIsotopic.Paint += new System.Windows.Forms.PaintEventHandler(this.btnMultiIsotopic_Paint);
            this.btnMultiIsotopic.Click += new System.EventHandler(this.btnMultiIsotopic_Click);
            // 
            // btnLu
            // 
            resources.ApplyResources(this.btnLu, "btnLu");
            this.btnLu.Name = "btnLu";
            this.btnLu.UseVisualStyleBackColor = true;
            this.btnLu.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnYb
            // 
            resources.ApplyResources(this.btnYb, "btnYb");
            this.btnYb.Name = "btnYb";
            this.btnYb.UseVisualStyleBackColor = true;
            this.btnYb.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnTm
            // 
            resources.ApplyResources(this.btnTm, "btnTm");
            this.btnTm.Name = "btnTm";
            this.btnTm.UseVisualStyleBackColor = true;
            this.btnTm.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnEr
            // 
            resources.ApplyResources(this.btnEr, "btnEr");
            this.btnEr.Name = "btnEr";
            this.btnEr.UseVisualStyleBackColor = true;
            this.btnEr.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnHo
            // 
            resources.ApplyResources(this.btnHo, "btnHo");
            this.btnHo.Name = "btnHo";
            this.btnHo.UseVisualStyleBackColor = true;
            this.btnHo.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnDy
            // 
            resources.ApplyResources(this.btnDy, "btnDy");
            this.btnDy.Name = "btnDy";
            this.btnDy.UseVisualStyleBackColor = true;
            this.btnDy.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnPr
            // 
            resources.ApplyResources(this.btnPr, "btnPr");
            this.btnPr.Name = "btnPr";
            this.btnPr.UseVisualStyleBackColor = true;
            this.btnPr.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnCe
            // 
            resources.ApplyResources(this.btnCe, "btnCe");
            this.btnCe.Name = "btnCe";
            this.btnCe.UseVisualStyleBackColor = true;
            this.btnCe.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnTb
            // 
            resources.ApplyResources(this.btnTb, "btnTb");
            this.btnTb.Name = "btnTb";
            this.btnTb.UseVisualStyleBackColor = true;
            this.btnTb.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnGd
            // 
            resources.ApplyResources(this.btnGd, "btnGd");
            this.btnGd.Name = "btnGd";
            this.btnGd.UseVisualStyleBackColor = true;
            this.btnGd.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnEu
            // 
            resources.ApplyResources(this.btnEu, "btnEu");
            this.btnEu.Name = "btnEu";
            this.btnEu.UseVisualStyleBackColor = true;
            this.btnEu.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnSm
            // 
            resources.ApplyResources(this.btnSm, "btnSm");
            this.btnSm.Name = "btnSm";
            this.btnSm.UseVisualStyleBackColor = true;
            this.btnSm.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnPm
            // 
            resources.ApplyResources(this.btnPm, "btnPm");
            this.btnPm.Name = "btnPm";
            this.btnPm.UseVisualStyleBackColor = true;
            this.btnPm.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnNd
            // 
            resources.ApplyResources(this.btnNd, "btnNd");
            this.btnNd.Name = "btnNd";
            this.btnNd.UseVisualStyleBackColor = true;
            this.btnNd.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // Lr
            // 
            resources.ApplyResources(this.Lr, "Lr");
            this.Lr.Name = "Lr";
            this.Lr.UseVisualStyleBackColor = true;
            this.Lr.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnNo
            // 
            resources.ApplyResources(this.btnNo, "btnNo");
            this.btnNo.Name = "btnNo";
            this.btnNo.UseVisualStyleBackColor = true;
            this.btnNo.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnMd
            // 
            resources.ApplyResources(this.btnMd, "btnMd");
            this.btnMd.Name = "btnMd";
            this.btnMd.UseVisualStyleBackColor = true;
            this.btnMd.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnFm
            // 
            resources.ApplyResources(this.btnFm, "btnFm");
            this.btnFm.Name = "btnFm";
            this.btnFm.UseVisualStyleBackColor = true;
            this.btnFm.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnEs
            // 
            resources.ApplyResources(this.btnEs, "btnEs");
            this.btnEs.Name = "btnEs";
            this.btnEs.UseVisualStyleBackColor = true;
            this.btnEs.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnCf
            // 
            resources.ApplyResources(this.btnCf, "btnCf");
            this.btnCf.Name = "btnCf";
            this.btnCf.UseVisualStyleBackColor = true;
            this.btnCf.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnPa
            // 
            resources.ApplyResources(this.btnPa, "btnPa");
            this.btnPa.Name = "btnPa";
            this.btnPa.UseVisualStyleBackColor = true;
            this.btnPa.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnTh
            // 
            resources.ApplyResources(this.btnTh, "btnTh");
            this.btnTh.Name = "btnTh";
            this.btnTh.UseVisualStyleBackColor = true;
            this.btnTh.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnBk
            // 
            resources.ApplyResources(this.btnBk, "btnBk");
            this.btnBk.Name = "btnBk";
            this.btnBk.UseVisualStyleBackColor = true;
            this.btnBk.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnCm
            // 
            resources.ApplyResources(this.btnCm, "btnCm");
            this.btnCm.Name = "btnCm";
            this.btnCm.UseVisualStyleBackColor = true;
            this.btnCm.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnAm
            // 
            resources.ApplyResources(this.btnAm, "btnAm");
            this.btnAm.Name = "btnAm";
            this.btnAm.UseVisualStyleBackColor = true;
            this.btnAm.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnPu
            // 
            resources.ApplyResources(this.btnPu, "btnPu");
            this.btnPu.Name = "btnPu";
            this.btnPu.UseVisualStyleBackColor = true;
            this.btnPu.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnNp
            // 
            resources.ApplyResources(this.btnNp, "btnNp");
            this.btnNp.Name = "btnNp";
            this.btnNp.UseVisualStyleBackColor = true;
            this.btnNp.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnU
            // 
            resources.ApplyResources(this.btnU, "btnU");
            this.btnU.Name = "btnU";
            this.btnU.UseVisualStyleBackColor = true;
            this.btnU.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnAc
            // 
            resources.ApplyResources(this.btnAc, "btnAc");
            this.btnAc.Name = "btnAc";
            this.btnAc.UseVisualStyleBackColor = true;
            this.btnAc.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnRa
            // 
            resources.ApplyResources(this.btnRa, "btnRa");
            this.btnRa.Name = "btnRa";
            this.btnRa.UseVisualStyleBackColor = true;
            this.btnRa.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnFr
            // 
            resources.ApplyResources(this.btnFr, "btnFr");
            this.btnFr.Name = "btnFr";
            this.btnFr.UseVisualStyleBackColor = true;
            this.btnFr.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnRn
            // 
            resources.ApplyResources(this.btnRn, "btnRn");
            this.btnRn.Name = "btnRn";
            this.btnRn.UseVisualStyleBackColor = true;
            this.btnRn.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnAt
            // 
            resources.ApplyResources(this.btnAt, "btnAt");
            this.btnAt.Name = "btnAt";
            this.btnAt.UseVisualStyleBackColor = true;
            this.btnAt.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnPo
            // 
            resources.ApplyResources(this.btnPo, "btnPo");
            this.btnPo.Name = "btnPo";
            this.btnPo.UseVisualStyleBackColor = true;
            this.btnPo.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnBi
            // 
            resources.ApplyResources(this.btnBi, "btnBi");
            this.btnBi.Name = "btnBi";
            this.btnBi.UseVisualStyleBackColor = true;
            this.btnBi.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnPb
            // 
            resources.ApplyResources(this.btnPb, "btnPb");
            this.btnPb.Name = "btnPb";
            this.btnPb.UseVisualStyleBackColor = true;
            this.btnPb.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnTl
            // 
            resources.ApplyResources(this.btnTl, "btnTl");
            this.btnTl.Name = "btnTl";
            this.btnTl.UseVisualStyleBackColor = true;
            this.btnTl.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnW
            // 
            resources.ApplyResources(this.btnW, "btnW");
            this.btnW.Name = "btnW";
            this.btnW.UseVisualStyleBackColor = true;
            this.btnW.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnTa
            // 
            resources.ApplyResources(this.btnTa, "btnTa");
            this.btnTa.Name = "btnTa";
            this.btnTa.UseVisualStyleBackColor = true;
            this.btnTa.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnHf
            // 
            resources.ApplyResources(this.btnHf, "btnHf");
            this.btnHf.Name = "btnHf";
            this.btnHf.UseVisualStyleBackColor = true;
            this.btnHf.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnLa
            // 
            resources.ApplyResources(this.btnLa, "btnLa");
            this.btnLa.Name = "btnLa";
            this.btnLa.UseVisualStyleBackColor = true;
            this.btnLa.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnHg
            // 
            resources.ApplyResources(this.btnHg, "btnHg");
            this.btnHg.Name = "btnHg";
            this.btnHg.UseVisualStyleBackColor = true;
            this.btnHg.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnAu
            // 
            resources.ApplyResources(this.btnAu, "btnAu");
            this.btnAu.Name = "btnAu";
            this.btnAu.UseVisualStyleBackColor = true;
            this.btnAu.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnPt
            // 
            resources.ApplyResources(this.btnPt, "btnPt");
            this.btnPt.Name = "btnPt";
            this.btnPt.UseVisualStyleBackColor = true;
            this.btnPt.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnIr
            // 
            resources.ApplyResources(this.btnIr, "btnIr");
            this.btnIr.Name = "btnIr";
            this.btnIr.UseVisualStyleBackColor = true;
            this.btnIr.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnOs
            // 
            resources.ApplyResources(this.btnOs, "btnOs");
            this.btnOs.Name = "btnOs";
            this.btnOs.UseVisualStyleBackColor = true;
            this.btnOs.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnRe
            // 
            resources.ApplyResources(this.btnRe, "btnRe");
            this.btnRe.Name = "btnRe";
            this.btnRe.UseVisualStyleBackColor = true;
            this.btnRe.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnBa
            // 
            resources.ApplyResources(this.btnBa, "btnBa");
            this.btnBa.Name = "btnBa";
            this.btnBa.UseVisualStyleBackColor = true;
            this.btnBa.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnCs
            // 
            resources.ApplyResources(this.btnCs, "btnCs");
            this.btnCs.Name = "btnCs";
            this.btnCs.UseVisualStyleBackColor = true;
            this.btnCs.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnXe
            // 
            resources.ApplyResources(this.btnXe, "btnXe");
            this.btnXe.Name = "btnXe";
            this.btnXe.UseVisualStyleBackColor = true;
            this.btnXe.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnI
            // 
            resources.ApplyResources(this.btnI, "btnI");
            this.btnI.Name = "btnI";
            this.btnI.UseVisualStyleBackColor = true;
            this.btnI.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnTe
            // 
            resources.ApplyResources(this.btnTe, "btnTe");
            this.btnTe.Name = "btnTe";
            this.btnTe.UseVisualStyleBackColor = true;
            this.btnTe.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnSb
            // 
            resources.ApplyResources(this.btnSb, "btnSb");
            this.btnSb.Name = "btnSb";
            this.btnSb.UseVisualStyleBackColor = true;
            this.btnSb.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnSn
            // 
            resources.ApplyResources(this.btnSn, "btnSn");
            this.btnSn.Name = "btnSn";
            this.btnSn.UseVisualStyleBackColor = true;
            this.btnSn.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnIn
            // 
            resources.ApplyResources(this.btnIn, "btnIn");
            this.btnIn.Name = "btnIn";
            this.btnIn.UseVisualStyleBackColor = true;
            this.btnIn.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnMo
            // 
            resources.ApplyResources(this.btnMo, "btnMo");
            this.btnMo.Name = "btnMo";
            this.btnMo.UseVisualStyleBackColor = true;
            this.btnMo.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnNb
            // 
            resources.ApplyResources(this.btnNb, "btnNb");
            this.btnNb.Name = "btnNb";
            this.btnNb.UseVisualStyleBackColor = true;
            this.btnNb.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnZr
            // 
            resources.ApplyResources(this.btnZr, "btnZr");
            this.btnZr.Name = "btnZr";
            this.btnZr.UseVisualStyleBackColor = true;
            this.btnZr.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnY
            // 
            resources.ApplyResources(this.btnY, "btnY");
            this.btnY.Name = "btnY";
            this.btnY.UseVisualStyleBackColor = true;
            this.btnY.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnCd
            // 
            resources.ApplyResources(this.btnCd, "btnCd");
            this.btnCd.Name = "btnCd";
            this.btnCd.UseVisualStyleBackColor = true;
            this.btnCd.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnAg
            // 
            resources.ApplyResources(this.btnAg, "btnAg");
            this.btnAg.Name = "btnAg";
            this.btnAg.UseVisualStyleBackColor = true;
            this.btnAg.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnPd
            // 
            resources.ApplyResources(this.btnPd, "btnPd");
            this.btnPd.Name = "btnPd";
            this.btnPd.UseVisualStyleBackColor = true;
            this.btnPd.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnRh
            // 
            resources.ApplyResources(this.btnRh, "btnRh");
            this.btnRh.Name = "btnRh";
            this.btnRh.UseVisualStyleBackColor = true;
            this.btnRh.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnRu
            // 
            resources.ApplyResources(this.btnRu, "btnRu");
            this.btnRu.Name = "btnRu";
            this.btnRu.UseVisualStyleBackColor = true;
            this.btnRu.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnTc
            // 
            resources.ApplyResources(this.btnTc, "btnTc");
            this.btnTc.Name = "btnTc";
            this.btnTc.UseVisualStyleBackColor = true;
            this.btnTc.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnSr
            // 
            resources.ApplyResources(this.btnSr, "btnSr");
            this.btnSr.Name = "btnSr";
            this.btnSr.UseVisualStyleBackColor = true;
            this.btnSr.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnRb
            // 
            resources.ApplyResources(this.btnRb, "btnRb");
            this.btnRb.Name = "btnRb";
            this.btnRb.UseVisualStyleBackColor = true;
            this.btnRb.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnKr
            // 
            resources.ApplyResources(this.btnKr, "btnKr");
            this.btnKr.Name = "btnKr";
            this.btnKr.UseVisualStyleBackColor = true;
            this.btnKr.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnBr
            // 
            resources.ApplyResources(this.btnBr, "btnBr");
            this.btnBr.Name = "btnBr";
            this.btnBr.UseVisualStyleBackColor = true;
            this.btnBr.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnSe
            // 
            resources.ApplyResources(this.btnSe, "btnSe");
            this.btnSe.Name = "btnSe";
            this.btnSe.UseVisualStyleBackColor = true;
            this.btnSe.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnAs
            // 
            resources.ApplyResources(this.btnAs, "btnAs");
            this.btnAs.Name = "btnAs";
            this.btnAs.UseVisualStyleBackColor = true;
            this.btnAs.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnGe
            // 
            resources.ApplyResources(this.btnGe, "btnGe");
            this.btnGe.Name = "btnGe";
            this.btnGe.UseVisualStyleBackColor = true;
            this.btnGe.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnGa
            // 
            resources.ApplyResources(this.btnGa, "btnGa");
            this.btnGa.Name = "btnGa";
            this.btnGa.UseVisualStyleBackColor = true;
            this.btnGa.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnCr
            // 
            resources.ApplyResources(this.btnCr, "btnCr");
            this.btnCr.Name = "btnCr";
            this.btnCr.UseVisualStyleBackColor = true;
            this.btnCr.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnV
            // 
            resources.ApplyResources(this.btnV, "btnV");
            this.btnV.Name = "btnV";
            this.btnV.UseVisualStyleBackColor = true;
            this.btnV.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnTi
            // 
            resources.ApplyResources(this.btnTi, "btnTi");
            this.btnTi.Name = "btnTi";
            this.btnTi.UseVisualStyleBackColor = true;
            this.btnTi.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnSc
            // 
            resources.ApplyResources(this.btnSc, "btnSc");
            this.btnSc.Name = "btnSc";
            this.btnSc.UseVisualStyleBackColor = true;
            this.btnSc.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnZn
            // 
            resources.ApplyResources(this.btnZn, "btnZn");
            this.btnZn.Name = "btnZn";
            this.btnZn.UseVisualStyleBackColor = true;
            this.btnZn.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnCu
            // 
            resources.ApplyResources(this.btnCu, "btnCu");
            this.btnCu.Name = "btnCu";
            this.btnCu.UseVisualStyleBackColor = true;
            this.btnCu.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnNi
            // 
            resources.ApplyResources(this.btnNi, "btnNi");
            this.btnNi.Name = "btnNi";
            this.btnNi.UseVisualStyleBackColor = true;
            this.btnNi.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnCo
            // 
            resources.ApplyResources(this.btnCo, "btnCo");
            this.btnCo.Name = "btnCo";
            this.btnCo.UseVisualStyleBackColor = true;
            this.btnCo.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnFe
            // 
            resources.ApplyResources(this.btnFe, "btnFe");
            this.btnFe.Name = "btnFe";
            this.btnFe.UseVisualStyleBackColor = true;
            this.btnFe.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnMn
            // 
            resources.ApplyResources(this.btnMn, "btnMn");
            this.btnMn.Name = "btnMn";
            this.btnMn.UseVisualStyleBackColor = true;
            this.btnMn.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnCa
            // 
            resources.ApplyResources(this.btnCa, "btnCa");
            this.btnCa.Name = "btnCa";
            this.btnCa.UseVisualStyleBackColor = true;
            this.btnCa.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnK
            // 
            resources.ApplyResources(this.btnK, "btnK");
            this.btnK.Name = "btnK";
            this.btnK.UseVisualStyleBackColor = true;
            this.btnK.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnAr
            // 
            resources.ApplyResources(this.btnAr, "btnAr");
            this.btnAr.Name = "btnAr";
            this.btnAr.UseVisualStyleBackColor = true;
            this.btnAr.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnCl
            // 
            resources.ApplyResources(this.btnCl, "btnCl");
            this.btnCl.Name = "btnCl";
            this.btnCl.UseVisualStyleBackColor = true;
            this.btnCl.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnS
            // 
            resources.ApplyResources(this.btnS, "btnS");
            this.btnS.Name = "btnS";
            this.btnS.UseVisualStyleBackColor = true;
            this.btnS.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnP
            // 
            resources.ApplyResources(this.btnP, "btnP");
            this.btnP.Name = "btnP";
            this.btnP.UseVisualStyleBackColor = true;
            this.btnP.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnSi
            // 
            resources.ApplyResources(this.btnSi, "btnSi");
            this.btnSi.Name = "btnSi";
            this.btnSi.UseVisualStyleBackColor = true;
            this.btnSi.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnAl
            // 
            resources.ApplyResources(this.btnAl, "btnAl");
            this.btnAl.Name = "btnAl";
            this.btnAl.UseVisualStyleBackColor = true;
            this.btnAl.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnMg
            // 
            resources.ApplyResources(this.btnMg, "btnMg");
            this.btnMg.Name = "btnMg";
            this.btnMg.UseVisualStyleBackColor = true;
            this.btnMg.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnNa
            // 
            resources.ApplyResources(this.btnNa, "btnNa");
            this.btnNa.Name = "btnNa";
            this.btnNa.UseVisualStyleBackColor = true;
            this.btnNa.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnNe
            // 
            resources.ApplyResources(this.btnNe, "btnNe");
            this.btnNe.Name = "btnNe";
            this.btnNe.UseVisualStyleBackColor = true;
            this.btnNe.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnF
            // 
            resources.ApplyResources(this.btnF, "btnF");
            this.btnF.Name = "btnF";
            this.btnF.UseVisualStyleBackColor = true;
            this.btnF.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnO
            // 
            resources.ApplyResources(this.btnO, "btnO");
            this.btnO.Name = "btnO";
            this.btnO.UseVisualStyleBackColor = true;
            this.btnO.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnN
            // 
            resources.ApplyResources(this.btnN, "btnN");
            this.btnN.Name = "btnN";
            this.btnN.UseVisualStyleBackColor = true;
            this.btnN.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnC
            // 
            resources.ApplyResources(this.btnC, "btnC");
            this.btnC.Name = "btnC";
            this.btnC.UseVisualStyleBackColor = true;
            this.btnC.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnB
            // 
            resources.ApplyResources(this.btnB, "btnB");
            this.btnB.Name = "btnB";
            this.btnB.UseVisualStyleBackColor = true;
            this.btnB.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnBe
            // 
            resources.ApplyResources(this.btnBe, "btnBe");
            this.btnBe.Name = "btnBe";
            this.btnBe.UseVisualStyleBackColor = true;
            this.btnBe.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnLi
            // 
            resources.ApplyResources(this.btnLi, "btnLi");
            this.btnLi.Name = "btnLi";
            this.btnLi.UseVisualStyleBackColor = true;
            this.btnLi.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnHe
            // 
            resources.ApplyResources(this.btnHe, "btnHe");
            this.btnHe.Name = "btnHe";
            this.btnHe.UseVisualStyleBackColor = true;
            this.btnHe.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // btnH
            // 
            this.btnH.BackColor = System.Drawing.SystemColors.ControlLightLight;
            resources.ApplyResources(this.btnH, "btnH");
            this.btnH.Name = "btnH";
            this.btnH.UseVisualStyleBackColor = false;
            this.btnH.Click += new System.EventHandler(this.btnIsotope_Click);
            // 
            // lblPeriodicTable
            // 
            resources.ApplyResources(this.lblPeriodicTable, "lblPeriodicTable");
            this.lblPeriodicTable.Name = "lblPeriodicTable";
            // 
            // integerControlMinNumber
            // 
            resources.ApplyResources(this.integerControlMinNumber, "integerControlMinNumber");
            this.integerControlMinNumber.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.integerControlMinNumber.Name = "integerControlMinNumber";
            this.toolTipIsotopes.SetToolTip(this.integerControlMinNumber, resources.GetString("integerControlMinNumber.ToolTip"));
            this.integerControlMinNumber.ValueChanged += new System.EventHandler(this.integerControlMinNumber_ValueChanged);
            // 
            // integerControlMaxNumber
            // 
            resources.ApplyResources(this.integerControlMaxNumber, "integerControlMaxNumber");
            this.integerControlMaxNumber.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.integerControlMaxNumber.Name = "integerControlMaxNumber";
            this.toolTipIsotopes.SetToolTip(this.integerControlMaxNumber, resources.GetString("integerControlMaxNumber.ToolTip"));
            this.integerControlMaxNumber.Value = new decimal(new int[] { 10, 0, 0, 0 });
            this.integerControlMaxNumber.ValueChanged += new System.EventHandler(this.integerControlMaxNumber_ValueChanged);
            // 
            // PeriodicTable
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.integerControlMaxNumber);
            this.Controls.Add(this.integerControlMinNumber);
            this.Controls.Add(this.panelPeriodicTable);
            this.Controls.Add(this.btnAddToList);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.lblMaxNumber);
            this.Controls.Add(this.lblMinNumber);
            this.Controls.Add(this.txtSelectedIsotope);
            this.Controls.Add(this.lblSelectedIsotopes);
            this.Controls.Add(this.dataGridViewIsotopes);
            this.Controls.Add(this.lblIsotopes);
            this.Controls.Add(this.lblElements);
            this.Controls.Add(this.listBoxElements);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "PeriodicTable";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.PeriodicTable_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewIsotopes)).EndInit();
            this.panelPeriodicTable.ResumeLayout(false);
            this.panelPeriodicTable.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.integerControlMinNumber)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.integerControlMaxNumber)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ListBox listBoxElements;
        private System.Windows.Forms.Label lblElements;
        private System.Windows.Forms.Label lblIsotopes;
        private System.Windows.Forms.DataGridView dataGridViewIsotopes;
        private System.Windows.Forms.Label lblSelectedIsotopes;
        private System.Windows.Forms.TextBox txtSelectedIsotope;
        private System.Windows.Forms.Label lblMinNumber;
        private System.Windows.Forms.Label lblMaxNumber;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Button btnAddToList;
        private System.Windows.Forms.Panel panelPeriodicTable;
        private System.Windows.Forms.Label lblPeriodicTable;
        private System.Windows.Forms.Button btnH;
        private System.Windows.Forms.Button btnHe;
        private System.Windows.Forms.Button btnBe;
        private System.Windows.Forms.Button btnLi;
        private System.Windows.Forms.Button btnNe;
        private System.Windows.Forms.Button btnF;
        private System.Windows.Forms.Button btnO;
        private System.Windows.Forms.Button btnN;
        private System.Windows.Forms.Button btnC;
        private System.Windows.Forms.Button btnB;
        private System.Windows.Forms.Button btnAr;
        private System.Windows.Forms.Button btnCl;
        private System.Windows.Forms.Button btnS;
        private System.Windows.Forms.Button btnP;
        private System.Windows.Forms.Button btnSi;
        private System.Windows.Forms.Button btnAl;
        private System.Windows.Forms.Button btnMg;
        private System.Windows.Forms.Button btnNa;
        private System.Windows.Forms.Button btnKr;
        private System.Windows.Forms.Button btnBr;
        private System.Windows.Forms.Button btnSe;
        private System.Windows.Forms.Button btnAs;
        private System.Windows.Forms.Button btnGe;
        private System.Windows.Forms.Button btnGa;
        private System.Windows.Forms.Button btnCr;
        private System.Windows.Forms.Button btnV;
        private System.Windows.Forms.Button btnTi;
        private System.Windows.Forms.Button btnSc;
        private System.Windows.Forms.Button btnZn;
        private System.Windows.Forms.Button btnCu;
        private System.Windows.Forms.Button btnNi;
        private System.Windows.Forms.Button btnCo;
        private System.Windows.Forms.Button btnFe;
        private System.Windows.Forms.Button btnMn;
        private System.Windows.Forms.Button btnCa;
        private System.Windows.Forms.Button btnK;
        private System.Windows.Forms.Button btnXe;
        private System.Windows.Forms.Button btnI;
        private System.Windows.Forms.Button btnTe;
        private System.Windows.Forms.Button btnSb;
        private System.Windows.Forms.Button btnSn;
        private System.Windows.Forms.Button btnIn;
        private System.Windows.Forms.Button btnMo;
        private System.Windows.Forms.Button btnNb;
        private System.Windows.Forms.Button btnZr;
        private System.Windows.Forms.Button btnY;
        private System.Windows.Forms.Button btnCd;
        private System.Windows.Forms.Button btnAg;
        private System.Windows.Forms.Button btnPd;
        private System.Windows.Forms.Button btnRh;
        private System.Windows.Forms.Button btnRu;
        private System.Windows.Forms.Button btnTc;
        private System.Windows.Forms.Button btnSr;
        private System.Windows.Forms.Button btnRb;
        private System.Windows.Forms.Button btnRn;
        private System.Windows.Forms.Button btnAt;
        private System.Windows.Forms.Button btnPo;
        private System.Windows.Forms.Button btnBi;
        private System.Windows.Forms.Button btnPb;
        private System.Windows.Forms.Button btnTl;
        private System.Windows.Forms.Button btnW;
        private System.Windows.Forms.Button btnTa;
        private System.Windows.Forms.Button btnHf;
        private System.Windows.Forms.Button btnLa;
        private System.Windows.Forms.Button btnHg;
        private System.Windows.Forms.Button btnAu;
        private System.Windows.Forms.Button btnPt;
        private System.Windows.Forms.Button btnIr;
        private System.Windows.Forms.Button btnOs;
        private System.Windows.Forms.Button btnRe;
        private System.Windows.Forms.Button btnBa;
        private System.Windows.Forms.Button btnCs;
        private System.Windows.Forms.Button Lr;
        private System.Windows.Forms.Button btnNo;
        private System.Windows.Forms.Button btnMd;
        private System.Windows.Forms.Button btnFm;
        private System.Windows.Forms.Button btnEs;
        private System.Windows.Forms.Button btnCf;
        private System.Windows.Forms.Button btnPa;
        private System.Windows.Forms.Button btnTh;
        private System.Windows.Forms.Button btnBk;
        private System.Windows.Forms.Button btnCm;
        private System.Windows.Forms.Button btnAm;
        private System.Windows.Forms.Button btnPu;
        private System.Windows.Forms.Button btnNp;
        private System.Windows.Forms.Button btnU;
        private System.Windows.Forms.Button btnAc;
        private System.Windows.Forms.Button btnRa;
        private System.Windows.Forms.Button btnFr;
        private System.Windows.Forms.Button btnMonoIsotopic;
        private System.Windows.Forms.Button btnMultiIsotopic;
        private System.Windows.Forms.Button btnLu;
        private System.Windows.Forms.Button btnYb;
        private System.Windows.Forms.Button btnTm;
        private System.Windows.Forms.Button btnEr;
        private System.Windows.Forms.Button btnHo;
        private System.Windows.Forms.Button btnDy;
        private System.Windows.Forms.Button btnPr;
        private System.Windows.Forms.Button btnCe;
        private System.Windows.Forms.Button btnTb;
        private System.Windows.Forms.Button btnGd;
        private System.Windows.Forms.Button btnEu;
        private System.Windows.Forms.Button btnSm;
        private System.Windows.Forms.Button btnPm;
        private System.Windows.Forms.Button btnNd;
        private System.Windows.Forms.ToolTip toolTipIsotopes;
        private System.Windows.Forms.NumericUpDown integerControlMinNumber;
        private System.Windows.Forms.NumericUpDown integerControlMaxNumber;
    }
}
