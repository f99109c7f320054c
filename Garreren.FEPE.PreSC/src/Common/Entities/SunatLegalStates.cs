/*
 * Gives each legal state a string code and a Spanish display label.
 */
using System.Collections.Generic;

namespace Common.Entities
{
    public static class SunatLegalStates
    {
        public const string Accepted = "ACCEPTED";
        public const string AcceptedWithObservations = "ACCEPTED_WITH_OBSERVATIONS";
        public const string Rejected = "REJECTED";
        public const string Exception = "EXCEPTION";
        public const string Incident = "INCIDENT";

        /// <summary>
        /// Keys are the constants above, compared case-sensitively; the indexer throws
        /// KeyNotFoundException for any other code, so use TryGetValue for unknown input.
        /// </summary>
        public static readonly IDictionary<string, string> Descriptions = new Dictionary<string, string>
        {
            { Accepted, "Aceptado" },
            { AcceptedWithObservations, "Aceptado Con Observaciones" },
            { Rejected, "Rechazado" },
            { Exception, "Excepción" },
            { Incident, "Incidente" }
        };
    }
}
