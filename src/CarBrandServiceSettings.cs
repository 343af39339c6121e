/*
 * Car brand client settings; adds no members to its base.
 */
using GALREVAN.Framework.ServiceClient.Configs;

namespace GALREVAN.Dictionary.CarBrands.Client
{
    public class CarBrandServiceSettings : BaseServiceSettings
    {
        public CarBrandServiceSettings() { }
    }
}
