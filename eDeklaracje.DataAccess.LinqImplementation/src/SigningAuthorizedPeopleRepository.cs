/*
 * Keeps the people authorised to sign for a tax payer and tracks which of them is currently
 * selected. Each public method opens its own data context from the settings captured by the
 * constructor and maps rows to entities through the two private copy methods. Selection is kept
 * across calls: Add selects the first person of a tax payer, and SetSelected clears every selected
 * row of the tax payer before marking one. When the selected person is deleted, Delete passes the
 * selection to another person if one exists. Edit leaves IsSelected as it is.
 */
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using eDeklaracje.Configurator;
using eDeklaracje.DataAccess.Contracts;
using eDeklaracje.DataAccess.LinqImplementation.DataModel;
using eDeklaracje.Entities;

namespace eDeklaracje.DataAccess.LinqImplementation
{
    /// <summary>
    /// Repozytorium mediatora
    /// </summary>
    public class SigningAuthorizedPeopleRepository : ISigningAuthorizedPeopleRepository
    {
        private readonly DatabaseConnectionType connectionType;
        private readonly string connectionString;

        /// <summary>
        /// Reads the configuration once, so later changes are not seen by this instance.
        /// </summary>
        public SigningAuthorizedPeopleRepository()
        {
            Configuration configuration = Configurator.Configurator.GetCurrentConfiguration();
              connectionType = configuration.DatabaseConnectionType;
              connectionString = configuration.ConnectionString;
        }


        /// <summary>
        /// Counts the tax payer's existing rows before inserting. With zero rows the passed entity
        /// itself is marked selected, so the caller sees IsSelected true and the row is stored that
        /// way. The Id held by the row after SubmitChanges is copied back onto the entity.
        /// </summary>
        public void Add(SigningAuthorizedPerson person)
        {
            using (eDeklaracjeDataContext db = Helper.GetDataContext(connectionType, connectionString))
            {
                int count = db.SigningAuthorizedPeapleDtos.Where(p => p.TaxPayerId == person.TaxPayerId).Count();

                //Jesli to pierwszy mediator, to go ustawiamy jako domyslnie wybrany
                if (count == 0)
                {
                    person.IsSelected = true;
                }


                var personDto = GetSigningAuthorizedPersonDto(person);
                db.SigningAuthorizedPeapleDtos.InsertOnSubmit(personDto);
                db.SubmitChanges();
                person.Id = personDto.Id;
            }
        }

        public void Edit(SigningAuthorizedPerson person)
        {
            using (eDeklaracjeDataContext db = Helper.GetDataContext(connectionType, connectionString))
            {
                // Single throws InvalidOperationException when no row has this Id. Only the name,
                // contact, PESEL and TaxPayerId fields are copied, so the stored IsSelected stays
                // as it was.
                SigningAuthorizedPeapleDto personDto = db.SigningAuthorizedPeapleDtos.Where(x => x.Id == person.Id).Single();

                personDto.Name = person.Name;
                personDto.Surname = person.Surname;
                personDto.Telephone = person.Telephone;
                personDto.PESEL = person.PESEL;
                personDto.TaxPayerId = person.TaxPayerId;
                db.SubmitChanges();
            }
        }

        public void SetSelected(int taxPayerId, SigningAuthorizedPerson person)
        {
            using (eDeklaracjeDataContext db = Helper.GetDataContext(connectionType, connectionString))
            {
                //Odznaczenie wszystkich mediatorow
                var oldSelectedMediators = db.SigningAuthorizedPeapleDtos.Where(p => p.TaxPayerId == taxPayerId && p.IsSelected);
                // Iterating the query loads every currently selected row of this tax payer into
                // the context. Their IsSelected changes are then tracked and sent by the one
                // SubmitChanges below.
                foreach (SigningAuthorizedPeapleDto oldSelectedMediator in oldSelectedMediators)
                {
                    oldSelectedMediator.IsSelected = false;
                }

                //Jesli null to odznaczylismy wszystkich i nie ma sensu nic dalej robic
                if (person != null)
                {
                    //Zaznaczenie mediatora
                    var personDto = db.SigningAuthorizedPeapleDtos.Where(p => p.Id == person.Id).FirstOrDefault();
                    // The row is looked up by Id alone. The passed entity is updated too, so the
                    // caller's object matches the stored selection.
                    personDto.IsSelected = true;
                    person.IsSelected = true;
                }

                // The cleared rows and the new selection are written by one SubmitChanges inside
                // the scope. Complete is reached only if submission succeeds; otherwise disposing
                // the scope rolls the transaction back.
                using (TransactionScope scope = new TransactionScope())
                {
                    db.SubmitChanges();
                    scope.Complete();
                }
            }
        }

        public SigningAuthorizedPerson GetSelected(int taxPayerId)
        {
            using (eDeklaracjeDataContext db = Helper.GetDataContext(connectionType, connectionString))
            {
                // Returns the first selected row of the tax payer, or null when none is selected.
                SigningAuthorizedPeapleDto personDto = db.SigningAuthorizedPeapleDtos.Where(p => p.TaxPayerId == taxPayerId && p.IsSelected).FirstOrDefault();

                SigningAuthorizedPerson person = null;

                if (personDto != null)
                {
                    person = GetSigningAuthorizedPerson(personDto);
                }

                return person;
            }
        }

        public SigningAuthorizedPerson GetSigningAuthorizedPersonById(int id)
        {
            using (eDeklaracjeDataContext db= Helper.GetDataContext(connectionType, connectionString))
            {
                // SingleOrDefault throws when more than one row matches the Id.
                SigningAuthorizedPeapleDto personDto = db.SigningAuthorizedPeapleDtos.SingleOrDefault(x => x.Id == id);
                return GetSigningAuthorizedPerson(personDto);
            }
        }

        public void Delete(int id)
        {
            using (eDeklaracjeDataContext db = Helper.GetDataContext(connectionType, connectionString))
            {
                SigningAuthorizedPeapleDto personDto = db.SigningAuthorizedPeapleDtos.SingleOrDefault(x => x.Id == id);

                //jeśli to był wybrany mediator to ustawiamy jako aktywny następnego
                if (personDto.IsSelected)
                {
                    // Takes whichever other row of the same tax payer the database returns first,
                    // since no order is given. When the tax payer has no other person, nobody is
                    // left selected.
                    SigningAuthorizedPeapleDto mediatorDb = db.SigningAuthorizedPeapleDtos.Where(p => p.TaxPayerId == personDto.TaxPayerId && p.Id != personDto.Id).FirstOrDefault();
                    if (mediatorDb != null)
                    {
                        mediatorDb.IsSelected = true;
                    }
                }

                // The deletion and the new selection are sent in the same SubmitChanges.
                db.SigningAuthorizedPeapleDtos.DeleteOnSubmit(personDto);
                db.SubmitChanges();
            }
        }

        public List<SigningAuthorizedPerson> GetAll(int taxPayerId)
        {
            using (eDeklaracjeDataContext db = Helper.GetDataContext(connectionType, connectionString))
            {
                List<SigningAuthorizedPerson> result = new List<SigningAuthorizedPerson>();
                // Sorted by surname, then name: surname "A" with name "Z" comes before surname "B"
                // with name "A".
                var personDtos = db.SigningAuthorizedPeapleDtos.Where(p => p.TaxPayerId == taxPayerId).OrderBy(p => p.Surname).ThenBy(p => p.Name).ToList();
                foreach (SigningAuthorizedPeapleDto mediatorDb in personDtos)
                {
                    result.Add(GetSigningAuthorizedPerson(mediatorDb));
                }

                return result;
            }
        }

        /// <summary>
        /// Copies each field. A new column must be added here, in GetSigningAuthorizedPersonDto,
        /// and in Edit if it should be editable.
        /// </summary>
        private static SigningAuthorizedPerson GetSigningAuthorizedPerson(SigningAuthorizedPeapleDto personDto)
        {
            SigningAuthorizedPerson person = new SigningAuthorizedPerson
                                    {
                                            Id = personDto.Id,
                                            TaxPayerId = personDto.TaxPayerId,
                                            Name = personDto.Name,
                                            Surname = personDto.Surname,
                                            PESEL = personDto.PESEL,
                                            Telephone = personDto.Telephone,
                                            IsSelected = personDto.IsSelected,

                                    };
            return person;
        }

        /// <summary>
        /// Copies the entity's Id too. For Add this is whatever the new entity holds before the
        /// insert.
        /// </summary>
        private static SigningAuthorizedPeapleDto GetSigningAuthorizedPersonDto(SigningAuthorizedPerson person)
        {
            SigningAuthorizedPeapleDto personDto = new SigningAuthorizedPeapleDto
                                                {
                                                        Id = person.Id,
                                                        TaxPayerId = person.TaxPayerId,
                                                        Name = person.Name,
                                                        Surname = person.Surname,
                                                        PESEL = person.PESEL,
                                                        Telephone = person.Telephone,
                                                        IsSelected = person.IsSelected
                                                };
            return personDto;
        }
    }
}
