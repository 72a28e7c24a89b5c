/*
 * Task list filters: to-do or done.
 */
namespace Mellatra.Core.Application.Tasks.Enumerations;

public enum TaskListFilter
{
    ToDo,
    Done
}
