namespace eDeklaracje.DataAccess.LinqImplementation.DataModel
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;

	using System.Linq.Expressions;

	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="eDeklaracje")]
	public partial class eDeklaracjeDataContext : System.Data.Linq.DataContext
	{
	
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
	
		public eDeklaracjeDataContext() : 
				base(global::eDeklaracje.DataAccess.LinqImplementation.Properties.Settings.Default.eDeklaracjeConnectionString1, mappingSource)
		{
		}

		public eDeklaracjeDataContext(string connection) : 
				base(connection, mappingSource)
		{
		}
		
		public eDeklaracjeDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
		}
		
		public eDeklaracjeDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		public eDeklaracjeDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		public System.Data.Linq.Table<TaxDeclarationDto> TaxDeclarationDtos
		{
			get
			{
				return this.GetTable<TaxDeclarationDto>();
			}
		}
		
		public System.Data.Linq.Table<TaxPayerDto> TaxPayerDtos
		{
			get
			{
				return this.GetTable<TaxPayerDto>();
			}
		}
		
		public System.Data.Linq.Table<TaxDeclarationFormDefaultsDto> TaxDeclarationFormDefaultsDtos
		{
			get
			{
				return this.GetTable<TaxDeclarationFormDefaultsDto>();
			}
		}
		
		public System.Data.Linq.Table<SigningAuthorizedPeapleDto> SigningAuthorizedPeapleDtos
		{
			get
			{
				return this.GetTable<SigningAuthorizedPeapleDto>();
			}
		}
		
		public System.Data.Linq.Table<JpkDocumentDto> JpkDocumentDtos
		{
			get
			{
				return this.GetTable<JpkDocumentDto>();
			}
		}
		
		public System.Data.Linq.Table<EPuapDocumentDto> EPuapDocumentDtos
		{
			get
			{
				return this.GetTable<EPuapDocumentDto>();
			}
		}

        public System.Data.Linq.Table<FinancialStatementDto> FinancialStatementDtos
        {
            get
            {
                return this.GetTable<FinancialStatementDto>();
            }
        }

        public System.Data.Linq.Table<FinancialStatementSignatureDto> FinancialStatementSignatureDtos
        {
            get
            {
                return this.GetTable<FinancialStatementSignatureDto>();
            }
        }

        public System.Data.Linq.Table<EPuapMailboxDto> EPuapMailboxDtos
        {
            get
            {
                return this.GetTable<EPuapMailboxDto>();
            }
        }
	}
}
