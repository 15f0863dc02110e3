/*
 * Declares an empty class, AlbetraTypes, with only a public parameterless constructor.
 */
using System.Xml.Serialization;
using System.Text.Json.Serialization;
using System.Text.Json;

namespace RenviLix
{
    class AlbetraTypes
    {
        public AlbetraTypes() { }
    }
}
