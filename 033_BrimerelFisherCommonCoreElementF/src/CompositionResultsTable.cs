/*
 * Hosts a WPF Grid inside a Windows Forms ElementHost and fills it with a four-column table of
 * composition results: a running index, the formula with subscripts, the RDB value and a mass
 * delta. PopulateGrid rebuilds the grid on each call through CreateResultsGrid, which also
 * replaces the host's Child, so earlier rows are dropped. Headings sit in grid row 0 and each
 * result adds one row below them. The delta unit chosen while building the fourth heading is
 * passed to every data row so the heading and the values agree. Releasing the left mouse button
 * over a formula cell raises FormulaSelected with that cell's text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using BrimerelFisher.CommonCore.Data.Business;
using BrimerelFisher.CommonCore.Element;
using BrimerelFisher.CommonCore.ElementFormsControls.Properties;

namespace BrimerelFisher.CommonCore.ElementFormsControls
{
  public class CompositionResultsTable : System.Windows.Forms.Integration.ElementHost
  {
    /// <summary>
    /// Grid built by the latest PopulateGrid call; AddDataForRow writes into it, so it must be
    /// assigned before any row is added.
    /// </summary>
    private Grid _resultsGrid;

    /// <summary>
    /// Read only when headings are built; None or any unlisted value falls back to mmu.
    /// </summary>
    [Description("Units for mass tolerance column"), Category("Results Format")]
    public ToleranceMode DeltaUnits { get; set; }

    /// <summary>
    /// Read in CreateResultsGrid, so a change shows only on the next PopulateGrid.
    /// </summary>
    [Description("if true, a gradient fill is applied to the background"), Category("Results Format")]
    public bool GradientFill { get; set; }

    /// <summary>
    /// Copied channel by channel, alpha included, into a WPF color at gradient offset 0 (top-left
    /// corner).
    /// </summary>
    [Description("if GradientFill, start color for gradient fill applied to the background"), Category("Results Format")]
    public System.Drawing.Color GradientStart { get; set; }

    /// <summary>
    /// Copied the same way into the stop at offset 1 (bottom-right corner).
    /// </summary>
    [Description("if GradientFill, end color for gradient fill applied to the background"), Category("Results Format")]
    public System.Drawing.Color GradientEnd { get; set; }

    /// <summary>
    /// Receives the formula text as displayed, with subscripts, not the raw formula.
    /// </summary>
    [Category("Results-Events")]
    public event EventHandler<TextEventArgs> FormulaSelected;

    /// <summary>
    /// Empty handler subscribed in the constructor so the delegate is non-null when MouseUpHandler
    /// invokes it without a null check.
    /// </summary>
    void OnFormulaSelected(object o, TextEventArgs e)
    {

    }

    public CompositionResultsTable()
    {
      InitializeComponent();
      FormulaSelected += OnFormulaSelected;
    }

    /// <summary>
    /// Builds the column layout and installs the grid inside a ScrollViewer as the host's Child, so
    /// the table scrolls when it outgrows the control.
    /// </summary>
    private Grid CreateResultsGrid()
    {
      Grid grid = new Grid { HorizontalAlignment = System.Windows.HorizontalAlignment.Left, VerticalAlignment = System.Windows.VerticalAlignment.Top, Background = new SolidColorBrush(Colors.White) };

      if (GradientFill)
      {
        LinearGradientBrush gradientBrush = new LinearGradientBrush {StartPoint = new System.Windows.Point(0, 0), EndPoint = new System.Windows.Point(1, 1)};
        gradientBrush.GradientStops.Add(new GradientStop(System.Windows.Media.Color.FromArgb(GradientStart.A, GradientStart.R, GradientStart.G, GradientStart.B), 0.0));
        gradientBrush.GradientStops.Add(new GradientStop(System.Windows.Media.Color.FromArgb(GradientEnd.A, GradientEnd.R, GradientEnd.G, GradientEnd.B), 1.0));
        grid.Background = gradientBrush;
      }
      
      ColumnDefinition column1 = new ColumnDefinition { Width = new GridLength(60.0) };
      // Only a MinWidth is set, so this column keeps the default star width and takes the space
      // left by the fixed 60, 80 and 100 columns, but never less than 100.
      ColumnDefinition column2 = new ColumnDefinition { MinWidth = 100.0 };
      ColumnDefinition column3 = new ColumnDefinition { Width = new GridLength(80.0) };
      ColumnDefinition column4 = new ColumnDefinition { Width = new GridLength(100.0) };

      grid.ColumnDefinitions.Add(column1);
      grid.ColumnDefinitions.Add(column2);
      grid.ColumnDefinitions.Add(column3);
      grid.ColumnDefinitions.Add(column4);

      ScrollViewer viewer = new ScrollViewer { Content = grid };
      Child = viewer;
      return grid;
    }

    public void PopulateGrid(IEnumerable<CompositionResult> data)
    {
      // A new grid each call, so repeated calls replace the table rather than appending to it.
      _resultsGrid = CreateResultsGrid();
      // rowIdx is the displayed index and dataRow the grid row; both start at 1 because row 0
      // holds the headings, and both advance together.
      int rowIdx = 1;
      var headingBorderBrush = Brushes.DimGray;
      RowDefinition headingRow = new RowDefinition { Height = new GridLength(26.0) };
      var heading1 = GetColumnHeading1(headingBorderBrush);
      var heading2 = GetColumnHeading2(headingBorderBrush);
      var heading3 = GetColumnHeading3(headingBorderBrush);
      ToleranceMode deltaMode;
      // The heading method decides the unit, so the column title and the row values come from one
      // choice.
      var heading4 = GetColumnHeading4(headingBorderBrush, out deltaMode);
      _resultsGrid.Children.Add(heading1);
      _resultsGrid.Children.Add(heading2);
      _resultsGrid.Children.Add(heading3);
      _resultsGrid.Children.Add(heading4);
      _resultsGrid.RowDefinitions.Add(headingRow);
      int dataRow = 1;
      // An empty sequence leaves a table with only the heading row.
      foreach (CompositionResult row in data)
      {
        AddDataForRow(rowIdx++, dataRow, row, deltaMode);
        ++dataRow;
      }
    }

    /// <summary>
    /// Appends one RowDefinition per call, so row must equal the count of rows already defined
    /// (headings included) for the cells to land in the new row.
    /// </summary>
    private void AddDataForRow(int idx, int row, CompositionResult res, ToleranceMode toleranceMode)
    {
      RowDefinition tableRow = new RowDefinition();
      _resultsGrid.RowDefinitions.Add(tableRow);
      Thickness cellPadding = new Thickness(2, 2, 4, 2);
      var borderBrush = Brushes.DimGray;
      var text1 = new TextBlock {Text = idx++.ToString(), FontSize = 14.0, FontWeight = FontWeights.Normal, HorizontalAlignment = System.Windows.HorizontalAlignment.Right};
      var border1 = new Border {BorderThickness = cellPadding, Child = text1};
      // Draws left, right and bottom lines; only column 0 gets a left line and no cell gets a top
      // line, so shared edges come from neighbouring cells and are not doubled.
      var border1b = new Border { BorderThickness = new Thickness(1, 0, 1, 1), Child = border1, BorderBrush = borderBrush };
      Grid.SetRow(border1b, row);
      Grid.SetColumn(border1b, 0);
      // Larger font than the other cells; this is the only cell wired to the mouse, which makes
      // the formula column the selectable one.
      var text2 = new TextBlock { Text = FormulaFormat.ToStringWithSubscripts(res.Formula), FontSize = 17.0, FontWeight = FontWeights.Regular, HorizontalAlignment = System.Windows.HorizontalAlignment.Right };
      text2.MouseLeftButtonUp += MouseUpHandler;
      var border2 = new Border { BorderThickness = new Thickness(2, 1, 4, 1),Child = text2 };
      var border2b = new Border { BorderThickness = new Thickness(0, 0, 1, 1), Child = border2, BorderBrush = borderBrush };
      Grid.SetRow(border2b, row);
      Grid.SetColumn(border2b, 1);
      // RDB shown with two decimals.
      var text3 = new TextBlock { Text = res.RDBEquivalents.ToString("F2"), FontSize = 14.0, FontWeight = FontWeights.Normal, HorizontalAlignment = System.Windows.HorizontalAlignment.Right };
      var border3 = new Border{BorderThickness = cellPadding, Child = text3 };
      var border3b = new Border { BorderThickness = new Thickness(0, 0, 1, 1), Child = border3, BorderBrush = borderBrush };
      Grid.SetRow(border3b, row);
      Grid.SetColumn(border3b, 2);
      string toleranceValue = string.Empty;
      // Converts DeltaMass to the chosen unit; e.g. DeltaMass 0.0012 and Mass 300 give "0.00120"
      // in amu, "1.20" in mmu and 1000000*0.0012/300 = "4.00" in ppm.
      switch (toleranceMode)
      {
        case ToleranceMode.Amu:
          toleranceValue = (res.DeltaMass).ToString("F5");
          break;
        case ToleranceMode.Mmu:
          toleranceValue = (res.DeltaMass * 1000).ToString("F2");
          break;
        case ToleranceMode.Ppm:
          // A zero mass would divide by zero, so the ppm cell is left empty instead.
          if (res.Mass != 0)
            toleranceValue = (1000000 * (res.DeltaMass / res.Mass)).ToString("F2");
          break;
      }
      var text4 = new TextBlock { Text = toleranceValue, FontSize = 14.0, FontWeight = FontWeights.Normal, HorizontalAlignment = System.Windows.HorizontalAlignment.Right};
      var border4 = new Border { BorderThickness = cellPadding, Child = text4 };
      var border4b = new Border { BorderThickness = new Thickness(0, 0, 1, 1), Child = border4, BorderBrush = borderBrush };
      Grid.SetRow(border4b, row);
      Grid.SetColumn(border4b, 3);
      _resultsGrid.Children.Add(border1b);
      _resultsGrid.Children.Add(border2b);
      _resultsGrid.Children.Add(border3b);
      _resultsGrid.Children.Add(border4b);
    }

    /// <summary>
    /// Picks the fourth heading's text and returns through toleranceMode the unit AddDataForRow
    /// uses; None and unlisted values map to mmu, so the result is always Amu, Mmu or Ppm.
    /// </summary>
    private Border GetColumnHeading4(Brush headingBorderBrush, out ToleranceMode toleranceMode)
    {
      toleranceMode = ToleranceMode.Mmu;
      string headingText;
      switch (DeltaUnits)
      {
        case ToleranceMode.None:
          toleranceMode = ToleranceMode.Mmu;
          headingText = Resources.DeltaMmu;
          break;
        case ToleranceMode.Amu:
          toleranceMode = ToleranceMode.Amu;
          headingText = Resources.DeltaAmu;
          break;
        case ToleranceMode.Mmu:
          toleranceMode = ToleranceMode.Mmu;
          headingText = Resources.DeltaMmu;
          break;
        case ToleranceMode.Ppm:
          toleranceMode = ToleranceMode.Ppm;
          headingText = Resources.DeltaPpm;
          break;
        default:
          toleranceMode = ToleranceMode.Mmu;
          headingText = Resources.DeltaMmu;
          break;
      }
      
      // Headings share one style: bold, green, centred, with 5-unit side padding from the inner
      // border.
      var text = new TextBlock { Text = headingText, FontSize = 14.0, FontWeight = FontWeights.Bold, Foreground = new SolidColorBrush(Colors.Green), VerticalAlignment = System.Windows.VerticalAlignment.Center, HorizontalAlignment = System.Windows.HorizontalAlignment.Center};
      var border = new Border { BorderThickness = new Thickness(5, 0, 5, 0), Child = text };
      // Heading borders draw top, right and bottom; the left line comes from the heading to its
      // left.
      var border2 = new Border { BorderThickness = new Thickness(0, 1, 1, 1), Child = border, BorderBrush = headingBorderBrush };
      Grid.SetRow(border2, 0);
      Grid.SetColumn(border2, 3);
      return border2;
    }

    private Border GetColumnHeading3(Brush headingBorderBrush)
    {
      var text = new TextBlock { Text = "RDB", FontSize = 14.0, FontWeight = FontWeights.Bold, Foreground = new SolidColorBrush(Colors.Green), VerticalAlignment = System.Windows.VerticalAlignment.Center, HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
      var border = new Border { BorderThickness = new Thickness(5, 0, 5, 0), Child = text };
      var border2 = new Border { BorderThickness = new Thickness(0, 1, 1, 1), Child = border, BorderBrush = headingBorderBrush };
      Grid.SetRow(border2, 0);
      Grid.SetColumn(border2, 2);
      return border2;
    }

    private Border GetColumnHeading2(Brush headingBorderBrush)
    {
      var text = new TextBlock { Text = "Formula", FontSize = 14.0, FontWeight = FontWeights.Bold, Foreground = new SolidColorBrush(Colors.Green), VerticalAlignment = System.Windows.VerticalAlignment.Center, HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
      var border = new Border { BorderThickness = new Thickness(5, 0, 5, 0), Child = text };
      var border2 = new Border { BorderThickness = new Thickness(0, 1, 1, 1), Child = border, BorderBrush = headingBorderBrush };
      Grid.SetRow(border2, 0);
      Grid.SetColumn(border2, 1);
      return border2;
    }

    private Border GetColumnHeading1(Brush headingBorderBrush)
    {
      var text = new TextBlock { Text = "Index", FontSize = 14.0, FontWeight = FontWeights.Bold, Foreground = new SolidColorBrush(Colors.Green), VerticalAlignment = System.Windows.VerticalAlignment.Center, HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
      var border = new Border { BorderThickness = new Thickness(5, 0, 5, 0), Child = text };
      // The first heading also draws a left line, closing the table's left edge.
      var border2 = new Border { BorderThickness = new Thickness(1, 1, 1, 1), Child = border, BorderBrush = headingBorderBrush };
      Grid.SetRow(border2, 0);
      Grid.SetColumn(border2, 0);
      return border2;
    }

    /// <summary>
    /// Passes the TextBlock's displayed text, so subscripted formula text is what subscribers get.
    /// </summary>
    private void MouseUpHandler(object sender, MouseButtonEventArgs e)
    {
      TextBlock textBlock = sender as TextBlock;
      if (textBlock != null)
        FormulaSelected(sender, new TextEventArgs {Text = textBlock.Text});
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // Disposes the designer container only on explicit disposal, then lets ElementHost release
      // its own resources.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    System.ComponentModel.IContainer components;
    /// <summary>
    /// Required method for the Form Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }
    #endregion
  }

  /// <summary>
  /// Event data carrying a single string, here the clicked formula's text.
  /// </summary>
  public class TextEventArgs : EventArgs
  {
    public string Text { get; set; }
  }
}
