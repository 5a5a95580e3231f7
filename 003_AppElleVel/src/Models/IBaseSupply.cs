/*
 * Contract for a supply record: service and customer codes, bill type, user, address fields,
 * contract name, nullable flags and deposit. Only ActivationDate can be set through it.
 */
using JalbeTra;
using System;

namespace App_ElleVel.Models
{
    public interface IBaseSupply
    {
        int CodServizio { get; }
        int CodCliente { get; }
        BillTypes BillType { get; }
        DateTime? ActivationDate { get; set; }
        bool IsGas { get; }
        Guid UserId { get; }
        string SupplyAddress { get; }
        string SupplyCity { get; }
        string SupplyFormattedAddress { get; }
        string ContractName { get; }
        bool? Preferred { get; }
        bool? IsActive { get; }
        decimal SupplyDeposit { get; }
    }
}
