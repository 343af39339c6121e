/*
 * Contract for the car brand service client: a paged listing, lookup by Guid or by code, and
 * create, update and delete, each scoped by an application id. Every method returns a nullable
 * envelope, and the implementation shown returns null when the reply has no Data.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using GALREVAN.Dictionary.CarBrands.Apis.Models;
using GALREVAN.Framework.Common.Responses;

namespace GALREVAN.Dictionary.CarBrands.Client
{
    public interface ICarBrandsServiceClient
    {
        Task<ResponsePagination<CarBrandResponseModel>?> GetCarBrands(Guid applicationId, [FromQuery] int page = 1, [FromQuery] int size = 20);
        Task<ResponseObject<CarBrandResponseModel>?> FindCarBrand(Guid applicationId, Guid carBrandId);
        Task<ResponseObject<CarBrandResponseModel>?> FindCarBrand(Guid applicationId, string carBrandCode);
        Task<ResponseObject<CarBrandResponseModel>?> CreateCarBrand(Guid applicationId, CarBrandRequestModel model);
        Task<ResponseObject<CarBrandResponseModel>?> UpdateCarBrand(Guid applicationId, Guid carBrandId, CarBrandRequestModel model);
        Task<ResponseObject<CarBrandResponseModel>?> DeleteCarBrand(Guid applicationId, Guid carBrandId);
    }
}
