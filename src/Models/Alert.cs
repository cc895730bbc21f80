/*
 * Carries an alert message and its type, and works out a display color from the type when it is
 * constructed.
 */
using System;

namespace MasterDetails.Models
{
    public class Alert
    {
        public string Message { get; set; }
        public string Type { get; set; }
        public string Color { get; set; }

        public Alert(string type, string message)
        {
            this.Message = message;
            this.Type = type;
            // Only three types set Color: "warning" and "danger" give red and "success" gives
            // green; any other type, or null, leaves Color null.
            if (type == "warning")
            {
                this.Color = "red";
            }
            if (type == "success")
            {
                this.Color = "green";
            }
            if (type == "danger")
            {
                this.Color = "red";
            }
        }
    }
}
