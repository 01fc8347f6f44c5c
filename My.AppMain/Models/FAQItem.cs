using Microsoft.AspNetCore.Components;

namespace My.AppMain.Models;

/// <summary>
/// One entry in an FAQ list; Answer and the extra text are MarkupString, so they render as raw HTML
/// without encoding.
/// </summary>
public class FAQItem
{
    public int Id { get; set; }

    public string Question { get; set; }

    public MarkupString Answer { get; set; }

    public bool IsExpanded { get; set; }

    //Used to determine if this item should show the additional information for MyNORRIVAN users 
    public bool RequiresAdditionalInfo { get; set; }

    /// <summary>
    /// Shown only when RequiresAdditionalInfo is set.
    /// </summary>
    public MarkupString AdditionalInfoForMyNORRIVAN { get; set; }

    //Used to determine if this is a header column item and uses a different style
    public bool IsHeader { get; set; }
}
