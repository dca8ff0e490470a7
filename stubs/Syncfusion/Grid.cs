namespace Syncfusion.Windows.Forms.Grid { }  namespace Syncfusion.Windows.Forms.Tools { } namespace Syncfusion.Drawing { }
