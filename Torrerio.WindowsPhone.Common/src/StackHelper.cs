/*
 * Tests whether a value is the top item of a Stack<T> without popping it.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Torrerio.WindowsPhone.Common
{
    public static class StackHelper<T>
    {
        public static bool IsOnTop(Stack<T> stack, T t)
        {
            bool result = false;
            if (stack != null && stack.Count > 0)
            {
                T topItem = stack.Peek();
                // Two nulls count as a match. Otherwise Equals is called on t, and a null or empty
                // stack gives false.
                if (t == null && topItem == null)
                {
                    result = true;
                }
                else
                {
                    result = t != null && t.Equals(topItem);
                }
            }
            return result;
        }
    }
}
