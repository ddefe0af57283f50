/*
 * A BaseMessage subclass with forwarding constructors only; Testcase counts instances as failures,
 * and any failure makes Logwriter report Fail.
 */
namespace Microsoft.VALMETRO
{
    public class Failure : BaseMessage
    {
        /// <summary>
        /// Chains to the base parameterless constructor, giving an empty format string and no
        /// parameters.
        /// </summary>
        public Failure() { }

        public Failure(string BaseMessageString) : base(BaseMessageString) { }

        public Failure(string BaseMessageString, MessageParameter Param1,
                    MessageParameter Param2 = null, MessageParameter Param3 = null,
                    MessageParameter Param4 = null, MessageParameter Param5 = null,
                    MessageParameter Param6 = null, MessageParameter Param7 = null)
            : base(BaseMessageString, Param1, Param2, Param3, Param4, Param5, Param6, Param7) { }

        public Failure(string BaseMessageString, MessageParameter[] Params) : base(BaseMessageString, Params) { }
    }
}
