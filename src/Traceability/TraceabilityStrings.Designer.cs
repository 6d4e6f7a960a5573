namespace Traceability
{
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    internal class TraceabilityStrings
    {
        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        internal TraceabilityStrings()
        {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    var temp = new System.Resources.ResourceManager("Traceability.TraceabilityStrings", typeof(TraceabilityStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo ResourceCulture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string OrderRangeMessage
        {
            get
            {
                return ResourceManager.GetString("OrderRangeMessage", resourceCulture);
            }
        }

        internal static string ActivityName
        {
            get
            {
                return ResourceManager.GetString("ActivityName", resourceCulture);
            }
        }

        internal static string GenericErrorMessage
        {
            get
            {
                return ResourceManager.GetString("GenericErrorMessage", resourceCulture);
            }
        }

        internal static string RegularOrderInformationFormat
        {
            get
            {
                return ResourceManager.GetString("RegularOrderInformationFormat", resourceCulture);
            }
        }
    }
}
