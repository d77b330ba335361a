/*
 * Names the kind of data mutation, numbered from 1, so no member equals 0.
 */
namespace QuaraNo.Cms.Entities;

public enum TypeOfMutation
{
    Insert = 1,
    Update = 2,
    Delete = 3,
}
