/*
 * Stores taxpayers, only their Id and Name, through LINQ to SQL, with connection settings read
 * once in the constructor. Each method opens its own eDeklaracjeDataContext through
 * Helper.GetDataContext. The constructor also creates the declaration, form-defaults and
 * signing-authorized-people repositories. Delete uses them to refuse removal while declarations
 * exist and to clear the taxpayer's dependent data before deleting the taxpayer row. GetTaxPayer
 * and GetTaxPayerDto convert between entity and DTO by copying just Id and Name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using eDeklaracje.DataAccess.Contracts;
using eDeklaracje.Entities;
using eDeklaracje.DataAccess.LinqImplementation.DataModel;
using System.Data.SqlClient;

namespace eDeklaracje.DataAccess.LinqImplementation
{
    /// <summary>
    /// Repozytorium podatników
    /// </summary>
    public class TaxPayerRepository : ITaxPayerRepository
    {
        #region Private fields

        private readonly DatabaseConnectionType connectionType;
        private readonly string connectionString;
        /// <summary>
        /// These three repositories are used only by Delete, to check and clear the data that
        /// belongs to a taxpayer.
        /// </summary>
        private readonly TaxDeclarationRepository declarationRepository;
        private readonly TaxDeclarationFormDefaultsRepository declarationDefaultsRepository; 
        private readonly SigningAuthorizedPeopleRepository signingAuthorizedPeopleRepository;

        #endregion

        #region Constructors
        
        /// <summary>
        /// Inicjalizuje nową instancję repozytorium podatników
        /// </summary>
        public TaxPayerRepository()
        {
            var configuration = Configurator.Configurator.GetCurrentConfiguration();

            connectionType = configuration.DatabaseConnectionType;

            connectionString = configuration.ConnectionString;

            declarationRepository = new
                TaxDeclarationRepository();

            declarationDefaultsRepository = new
                TaxDeclarationFormDefaultsRepository();

            signingAuthorizedPeopleRepository = new
                SigningAuthorizedPeopleRepository();
        }

        #endregion
        

        #region ITaxpayerRepository Members

        /// <summary>
        /// Dodaje podatnika do bazy
        /// </summary>
        /// <param name="taxPayer">Podatnik</param>
        public void Add(TaxPayer taxPayer)
        {
            using (var dataContext = Helper.GetDataContext(connectionType, connectionString))
            {
                TaxPayerDto taxPayerDto = GetTaxPayerDto(taxPayer);
                dataContext.TaxPayerDtos.InsertOnSubmit(taxPayerDto);
                dataContext.SubmitChanges();
                // The Id held by the DTO after SubmitChanges is copied back onto the caller's
                // taxpayer.
                taxPayer.Id = taxPayerDto.Id;
            }
        }

        /// <summary>
        /// Aktualizuje dane podatnika
        /// </summary>
        /// <param name="taxPayer">Podatnik</param>
        public void Edit(TaxPayer taxPayer)
        { 
            using (var dataContext = Helper.GetDataContext(connectionType, connectionString))
            {
                // Loads the tracked row and changes only Name, so SubmitChanges writes that column
                // alone. Single throws InvalidOperationException when no taxpayer has the given
                // Id.
                TaxPayerDto taxPayerDto = dataContext.TaxPayerDtos.Where(x => x.Id == taxPayer.Id).Single();
                taxPayerDto.Name = taxPayer.Name;            
                dataContext.SubmitChanges();
            }
        }

        /// <summary>
        /// Pobiera podatnika z bazy
        /// </summary>
        /// <param name="id">Indentyfikator podatnika</param>
        /// <returns>Podatnik</returns>
        public TaxPayer GetTaxPayerById(int id)
        {
            using (var dataContext = Helper.GetDataContext(connectionType, connectionString))
            {
                // SingleOrDefault turns a missing Id into a null result instead of an exception.
                TaxPayerDto taxPayerDto = dataContext.TaxPayerDtos.Where(x => x.Id == id).SingleOrDefault();
                return taxPayerDto == null ? null : GetTaxPayer(taxPayerDto);
            }
        }

        /// <summary>
        /// Pobiera listę podatników o podanej nazwie 
        /// </summary>
        /// <param name="name">Nazwa podatnika</param>
        /// <returns>Lista pobranych  podatników</returns>
        public TaxPayer[] GetTaxPayerByName(string name)
        {
            using (var dataContext = Helper.GetDataContext(connectionType, connectionString))
            {
                var dtoQuery = dataContext.TaxPayerDtos.Where(x => x.Name == name);

                // GetTaxPayer is a local method that LINQ to SQL cannot translate to SQL. It runs
                // on the client for each row that the Where filter returns, giving an empty array
                // when no name matches.
                return dtoQuery.Select(x => GetTaxPayer(x)).ToArray();
            }
        }
        
        /// <summary>
        /// Uaktualnia dane podatnika
        /// </summary>
        /// <param name="taxPayer">Podatnik</param>
        public void Update(TaxPayer taxPayer)
        {
            using (var dataContext = Helper.GetDataContext(connectionType, connectionString))
            {
                var taxPayerDto = GetTaxPayerDto(taxPayer);
                // Uses the same attach-and-refresh steps as
                // TaxDeclarationRepository.UpdateTaxDeclaration. KeepCurrentValues keeps the
                // entity's Name and loads the stored one as original, so a changed Name becomes an
                // update. The Id must belong to an existing row.
                dataContext.TaxPayerDtos.Attach(taxPayerDto);
                dataContext.Refresh(System.Data.Linq.RefreshMode.KeepCurrentValues, taxPayerDto); 
                dataContext.SubmitChanges();
            }
        }

        /// <summary>
        /// Usuwa podatnika z bazy danych
        /// </summary>
        /// <param name="id">Idenfykator podatnika</param>
        public void Delete(int id)
        {
            // Removal is refused with an ArgumentException while any declaration is counted for
            // this taxpayer.
            if (declarationRepository.GetTaxDeclarationCountForTaxPayer(id) > 0)
            {
                throw new ArgumentException("Istnieją deklaracje");
            }

            // Default form values and then each signing-authorized person are deleted through
            // their repositories before the taxpayer row is removed in the data context below.
            declarationDefaultsRepository.DeleteAllDefaultValues(id);

            List<SigningAuthorizedPerson> people = 
                signingAuthorizedPeopleRepository.GetAll(id);

            foreach (var person in people)
            {
                signingAuthorizedPeopleRepository.Delete(person.Id);
            }
             
            using (var dataContext = Helper.GetDataContext(connectionType, connectionString))
            {
                // A taxpayer that is already missing is tolerated: nothing is queued, and
                // SubmitChanges has nothing to delete.
                TaxPayerDto taxPayerDto = dataContext.TaxPayerDtos.Where(x => x.Id == id).SingleOrDefault();
                if (taxPayerDto != null)
                    dataContext.TaxPayerDtos.DeleteOnSubmit(taxPayerDto);
                dataContext.SubmitChanges();
            }
        }

        /// <summary>
        /// Pobiera listę wszytskich podatników
        /// </summary>
        /// <returns>Lista pobranych podatników</returns>
        public List<TaxPayer> GetAll()
        {
            using (var dataContext = Helper.GetDataContext(connectionType, connectionString))
            {
                List<TaxPayer> retListOfTaxPayer = new List<TaxPayer>();
                // Sorted by Name in the database and materialized with ToList before each row is
                // mapped on the client.
                var dtoQuery = dataContext.TaxPayerDtos.OrderBy(p => p.Name).ToList();

                foreach (TaxPayerDto t in dtoQuery)
                {
                    retListOfTaxPayer.Add(GetTaxPayer(t));
                }

                return retListOfTaxPayer;
            }
        }

        /// <summary>
        /// Counts rows in the database without loading any taxpayer.
        /// </summary>
        public int GetTaxPayerCount()
        {
            using (var dataContext = Helper.GetDataContext(connectionType, connectionString))
            {
                return dataContext.TaxPayerDtos.Count();
            }
        }
        #endregion


        #region Private methods

        private static TaxPayer GetTaxPayer(TaxPayerDto taxPayerDto)
        {
            var taxPayer = new TaxPayer();
            taxPayer.Id = taxPayerDto.Id;
            taxPayer.Name = taxPayerDto.Name;
            return taxPayer;
        }

        /// <summary>
        /// Id is copied so that Update can attach this DTO to the existing row with the same key.
        /// </summary>
        private static TaxPayerDto GetTaxPayerDto(TaxPayer taxPayer)
        {
            var taxPayerDto = new TaxPayerDto();
            /*Ustaw properties dla LINQ*/
            taxPayerDto.Id = taxPayer.Id;
            taxPayerDto.Name = taxPayer.Name;           

            return taxPayerDto;
        }
        #endregion
    }
}
