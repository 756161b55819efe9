/*
 * A timestamped message record. Both EventDT and Message start at their defaults until callers set
 * them.
 */
using System;

namespace PRINETOR.Print.Model
{
    public class EventMessage
    {
        public EventMessage()
        {
        }

        public DateTime EventDT { get; set; }


        public string Message { get; set; }
    }
}
