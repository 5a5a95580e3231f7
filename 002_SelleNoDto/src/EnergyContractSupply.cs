namespace SelleNo.Dto
{
    /// <summary>
    /// Electricity supply point.
    /// </summary>
    public class EnergyContractSupply : BaseSupply
    {
        /// <summary> Tipologia Cliente: 'Domestico', 'Domestico No Residente' o 'Impresa' </summary>
        public string CustomerTypology { get; set; }

        //POD
        public string PickPoint { get; set; }

        /// <summary> Matricola del misuratore </summary>
        public string MeasurerNumber { get; set; }

        /// <summary> Tipologia misuratore: 'Elettronico' o 'Meccanico' </summary>
        public string MeasurerType { get; set; }

        /// <summary> Consumo con Segno Esercizio precedente </summary>
        public decimal? LastYearConsumption { get; set; }

        /// <summary> Progressivo Consumo con Segno Esercizio corrente </summary>
        public decimal? ProgressiveYearConsumption { get; set; }

        /// <summary> Potenza contrattuale </summary>
        public decimal? ContractPower { get; set; }
    }
}
