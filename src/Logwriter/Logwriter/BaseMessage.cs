/*
 * Models one log entry as a format string plus an ordered list of keyed parameters, shared by
 * Message, Warning, Failure and Pass through their forwarding constructors. Every constructor runs
 * Initialize before adding parameters. ResolvedMessageString fills placeholders from the parameter
 * values in list order. ToXml writes the subclass name, the resolved text, the raw format string
 * and each parameter, so the log keeps both the finished text and its parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Microsoft.VALMETRO
{
    public abstract class BaseMessage
    {
   
        /// <summary>
        /// Resultant message string
        /// </summary>
        internal string BaseMessageString;
        /// <summary>
        /// Order matters: the parameter at index n supplies placeholder {n} in BaseMessageString
        /// and is written with Ordinal n.
        /// </summary>
        internal List<MessageParameter> Parameters;

        /// <summary>
        /// Rebuilt on each read; a null Value becomes a null argument, which string.Format renders
        /// as an empty string.
        /// </summary>
        private object[] ParameterValues
        {
            get
            {
                return Parameters.Select(p => p.Value).ToArray();
            }
        }

        internal string ResolvedMessageString
        {
            get
            {
                // With no parameters the text is returned as-is, so braces stay literal; with
                // parameters, every placeholder index must be below the parameter count or
                // string.Format throws FormatException. Example: "Read {0} of {1}" with values 3
                // and 8 gives "Read 3 of 8".
                if (this.Parameters.Count > 0)
                {
                    //Generate the mesage based on the valid format specifiers for the standard format.
                    return string.Format(Utilities.GetFormatProvider(), this.BaseMessageString, this.ParameterValues);
                }
                else
                {
                    return this.BaseMessageString;
                }

            }
        }

        private string MessageType
        {
            get
            {
                // Uses the runtime type, so a Failure instance reports "Failure"; this attribute
                // is what tells the message kinds apart in the XML.
                return this.GetType().Name;
            }
        }



        public BaseMessage()
        {
            Initialize("");
        }

        public BaseMessage(string BaseMessageString)
        {
            Initialize(BaseMessageString);
        }

        public BaseMessage(string BaseMessageString, MessageParameter Param1,
                    MessageParameter Param2 = null, MessageParameter Param3 = null,
                    MessageParameter Param4 = null, MessageParameter Param5 = null,
                    MessageParameter Param6 = null, MessageParameter Param7 = null)
        {
            Initialize(BaseMessageString);
            // Param1 is added even when null, but later nulls are skipped, which shifts positions:
            // passing A, null, C stores C at index 1, so C fills {1}, not {2}.
            this.Parameters.Add(Param1);
            if (Param2 != null)
            {
                this.Parameters.Add(Param2);
            }

            if (Param3 != null)
            {
                this.Parameters.Add(Param3);
            }

            if (Param4 != null)
            {
                this.Parameters.Add(Param4);
            }

            if (Param5 != null)
            {
                this.Parameters.Add(Param5);
            }

            if (Param6 != null)
            {
                this.Parameters.Add(Param6);
            }

            if (Param7 != null)
            {
                this.Parameters.Add(Param7);
            }
        }

        public BaseMessage(string BaseMessageString, MessageParameter[] Params)
        {
            Initialize(BaseMessageString);

            // Every array element is added, nulls included, so list index n equals array position
            // n.
            foreach (MessageParameter p in Params)
            {
                this.Parameters.Add(p);
            }
        }

        private void Initialize(string BaseMessageString)
        {
            this.BaseMessageString = BaseMessageString;
            // Creating the list here gives each constructor an empty list to add to.
            this.Parameters = new List<MessageParameter>();
        }

        internal void ToXml(XmlElement xParent)
        {
            XmlElement xMessage, xParameters, xParameter, xBaseMessage;

            //Create our element
            xMessage = Utilities.CreateXmlElement(xParent, "Message");
            xMessage.SetAttribute("Type", this.MessageType);

            //Create our resolved message
            XmlElement xResolvedMessage = Utilities.CreateXmlElement(xMessage, "ResolvedMessage");
            xResolvedMessage.SetAttribute("Value", this.ResolvedMessageString);


            //Create our base message and the parameters
            xBaseMessage = Utilities.CreateXmlElement(xMessage, "BaseMessage");
            xBaseMessage.SetAttribute("Value", this.BaseMessageString);
            xParameters = Utilities.CreateXmlElement(xBaseMessage, "Parameters");
            int iParameterCount = 0;
            foreach (MessageParameter Param in this.Parameters)
            {
                xParameter = Utilities.CreateXmlElement(xParameters, "Parameter");
                // Ordinal is the zero-based list position, matching the placeholder index the
                // value fills.
                xParameter.SetAttribute("Ordinal", string.Format(Utilities.GetFormatProvider(), "{0}", iParameterCount));
                xParameter.SetAttribute("Key", Param.Key);
                // Type is the full runtime type name, for example "System.Int32" for an int; a
                // null Value writes empty Type and Value attributes.
                xParameter.SetAttribute("Type", string.Format(Utilities.GetFormatProvider(), "{0}", (Param.Value == null ? "" : Param.Value.GetType().ToString())));
                xParameter.SetAttribute("Value", string.Format(Utilities.GetFormatProvider(), "{0}", (Param.Value == null ? "" : Param.Value)));

                iParameterCount++;

            }





        }











    }
}
