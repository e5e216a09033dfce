/*
 * Declares a callback that receives a Uri to browse to.
 */
using System;

namespace Torrerio.WindowsPhone.Control
{
    public delegate void BrowseWebDelegate(Uri uri);
}
