/*
 * Holds static lookup tables that map display labels to integer sort and grouping codes.
 */
using System.Collections.Generic;

internal class UltraExplorerBarForm
{
  /// <summary>
  /// Codes run from 0 to 5, then 7 and 8, so no label maps to 6.
  /// </summary>
  internal static Dictionary<string, int> SortOptions = new Dictionary<string, int>
  {
    { "Név szerint (A-Z)", 0 },
    { "Név szerint (Z-A)", 1 },
    { "Dátum szerint (Csökkenő)", 2 },
    { "Dátum szerint (Növekvő)", 3 },
    { "Típus szerint (A-Z)", 4 },
    { "Típus szerint (Z-A)", 5 },
    { "Indexek", 7 },
    { "Öröklött", 8 }
  };

  internal static Dictionary<string, int> GroupByOptions = new Dictionary<string, int>
  {
    { "Légrészek", 1 },
    { "Csatornák", 2 },
    { "SRP Csatornák", 3 }
  };
}
