/*
 * Lets an instance be used directly as a condition, converting to true when it is non-null.
 */
using System;

public class Nullable
{
    public static implicit operator bool(Nullable o)
    {
        return o != null;
    }
}
