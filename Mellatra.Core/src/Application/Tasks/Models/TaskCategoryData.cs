/*
 * Holds a task category's id, sort position and highlight colour as an integer.
 */
using System;

namespace Mellatra.Core.Application.Tasks.Models;

public class TaskCategoryData
{
    public Guid Id { get; set; }
    public int SortOrder { get; set; }
    public int HighlightColourAsInt { get; set; }
}
