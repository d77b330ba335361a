/*
 * Records the outcome of handling a mutation: Error, Skipped or Handled, numbered from 1.
 */
namespace QuaraNo.Cms.Entities;

public enum MutationHandledState
{
    Error = 1,
    Skipped = 2,
    Handled = 3,
}
