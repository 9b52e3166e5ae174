// Stand-in for the SimpleJSON library's JSONNode: parses JSON text (with System.Text.Json) into a
// read-only tree that the app indexes by key and position. As in SimpleJSON, a key or position that
// is not there gives a "missing" node that compares equal to null and can itself be indexed further.
using System;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    /// <summary>
    /// A node of parsed JSON: an object, array, string, number, true/false, null, or a missing node.
    /// </summary>
    public class JSONNode
    {
        /// <summary>
        /// The node that every absent key or position gives.
        /// </summary>
        static readonly JSONNode missing = new JSONNode();

        readonly JsonElement element;
        readonly bool isMissing;

        JSONNode()
        {
            isMissing = true;
        }

        JSONNode(JsonElement element)
        {
            this.element = element;
        }

        /// <summary>
        /// Parses JSON text. Text that is empty or is not JSON gives a missing node (== null), so the
        /// callers' <c>if (json == null) return;</c> covers it.
        /// </summary>
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON))
            {
                return missing;
            }
            try
            {
                var options = new JsonDocumentOptions
                {
                    AllowTrailingCommas = true,
                    CommentHandling = JsonCommentHandling.Skip
                };
                using (JsonDocument doc = JsonDocument.Parse(aJSON, options))
                {
                    return new JSONNode(doc.RootElement.Clone());
                }
            }
            catch (JsonException)
            {
                return missing;
            }
        }

        /// <summary>
        /// The member of an object by key; a missing node when this is not an object or has no such key.
        /// </summary>
        public JSONNode this[string aKey]
        {
            get
            {
                JsonElement child;
                if (!isMissing && aKey != null && element.ValueKind == JsonValueKind.Object
                    && element.TryGetProperty(aKey, out child))
                {
                    return new JSONNode(child);
                }
                return missing;
            }
        }

        /// <summary>
        /// The item of an array (or the n-th member value of an object); a missing node when out of range.
        /// </summary>
        public JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= Count)
                {
                    return missing;
                }
                if (element.ValueKind == JsonValueKind.Array)
                {
                    return new JSONNode(element[aIndex]);
                }
                int i = 0;
                foreach (JsonProperty property in element.EnumerateObject())
                {
                    if (i++ == aIndex)
                    {
                        return new JSONNode(property.Value);
                    }
                }
                return missing;
            }
        }

        /// <summary>
        /// Items of an array or members of an object; 0 for anything else.
        /// </summary>
        public int Count
        {
            get
            {
                if (isMissing)
                {
                    return 0;
                }
                if (element.ValueKind == JsonValueKind.Array)
                {
                    return element.GetArrayLength();
                }
                if (element.ValueKind == JsonValueKind.Object)
                {
                    int n = 0;
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        n++;
                    }
                    return n;
                }
                return 0;
            }
        }

        /// <summary>
        /// The value as text: a string's content, a number or true/false as written, "null" for JSON
        /// null (the app tests bound-device codes against that text), "" for objects, arrays and
        /// missing nodes.
        /// </summary>
        public string Value
        {
            get
            {
                if (isMissing)
                {
                    return "";
                }
                switch (element.ValueKind)
                {
                    case JsonValueKind.String:
                        return element.GetString();
                    case JsonValueKind.Number:
                    case JsonValueKind.True:
                    case JsonValueKind.False:
                        return element.GetRawText();
                    case JsonValueKind.Null:
                        return "null";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The value as an int (a number, or a string holding one; fractions are cut off); 0 otherwise.
        /// </summary>
        public int AsInt
        {
            get { return (int)AsDouble(); }
        }

        /// <summary>
        /// The value as a float; 0 when it is not a number.
        /// </summary>
        public float AsFloat
        {
            get { return (float)AsDouble(); }
        }

        /// <summary>
        /// true/false, the strings "true"/"false", or a number other than 0; false otherwise.
        /// </summary>
        public bool AsBool
        {
            get
            {
                bool b;
                if (bool.TryParse(Value, out b))
                {
                    return b;
                }
                return AsDouble() != 0;
            }
        }

        double AsDouble()
        {
            double d;
            if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                return d;
            }
            return 0;
        }

        public static implicit operator string(JSONNode d)
        {
            return ReferenceEquals(d, null) ? null : d.Value;
        }

        /// <summary>
        /// True for a C# null, a missing node and JSON null alike.
        /// </summary>
        bool IsNullLike
        {
            get { return isMissing || element.ValueKind == JsonValueKind.Null; }
        }

        /// <summary>
        /// As in SimpleJSON: a missing node and a JSON null equal null; two nodes are equal only if
        /// they are the same node.
        /// </summary>
        public static bool operator ==(JSONNode a, object b)
        {
            JSONNode bn = b as JSONNode;
            bool aNull = ReferenceEquals(a, null) || a.IsNullLike;
            bool bNull = ReferenceEquals(b, null) || (!ReferenceEquals(bn, null) && bn.IsNullLike);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// The node as JSON text ("" for a missing node).
        /// </summary>
        public override string ToString()
        {
            return isMissing ? "" : element.GetRawText();
        }
    }
}
