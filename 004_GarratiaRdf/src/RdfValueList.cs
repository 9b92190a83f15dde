using System.Collections.Generic;

namespace Garratia.Rdf {
    internal class RdfValueList : IRdfSerializable {
        public RdfValueList(List<RdfValue> values) {
            RdfValues = values;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RdfValueList"/> class.
        /// </summary>
        /// <param name="serializer">The serializer.</param>
        public RdfValueList(RdfSerializer serializer) {
            RdfValues = serializer.GetListRelation<RdfValue>((RdfUri)"values");
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <param name="serializer">The serializer.</param>
        public void GetData(RdfSerializer serializer) {
            serializer.AddRelation((RdfUri)"values", RdfValues);
        }

        public List<RdfValue> RdfValues { get; set; }
    }
}
