/*
 * Declares an empty class with no fields, methods or state.
 */
using System.Security.Cryptography;
using Microsoft.Exchange.WebServices.Data;

using System.Runtime.CompilerServices;


namespace TORTEZA.Office365Reader
{
    class Office365CalReader
    {
    }
}
