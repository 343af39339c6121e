// Stand-in for the car brand service's model package GALREVAN.Dictionary.CarBrands.Apis: the
// bodies that the service takes and returns.
using System;

namespace GALREVAN.Dictionary.CarBrands.Apis.Models
{
    public class CarBrandRequestModel
    {
        public string? Code { get; set; }
        public string? Name { get; set; }
    }

    public class CarBrandResponseModel
    {
        public Guid Id { get; set; }
        public string? Code { get; set; }
        public string? Name { get; set; }
    }
}
