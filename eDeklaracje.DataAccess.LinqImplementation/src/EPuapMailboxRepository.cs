/*
 * Adds, updates, deletes and lists EPuapMailbox entities by mapping them to and from
 * EPuapMailboxDto rows. Each method opens and disposes its own data context, built from settings
 * read once in the constructor. Lookups are written as inline LINQ queries. GetEPuapMailbox passes
 * null through, so the lookups by id and by address return null when no row matches.
 */
using System.Collections.Generic;
using System.Linq;
using eDeklaracje.DataAccess.Contracts;
using eDeklaracje.Entities;
using eDeklaracje.DataAccess.LinqImplementation.DataModel;
using System.Data.Linq;
using eDeklaracje.Configurator;

namespace eDeklaracje.DataAccess.LinqImplementation
{
    public class EPuapMailboxRepository : IEPuapMailboxRepository
    {
        private readonly DatabaseConnectionType connectionType;
        private readonly string connectionString;

        public EPuapMailboxRepository()
        {
            Configuration configuration = Configurator.Configurator.GetCurrentConfiguration();
            this.connectionType = configuration.DatabaseConnectionType;
            this.connectionString = configuration.ConnectionString;
        }

        #region Public methods
        public void AddEPuapMailbox(EPuapMailbox ePuapMailbox)
        {
            using (eDeklaracjeDataContext dataContext = Helper.GetDataContext(this.connectionType, this.connectionString))
            {
                EPuapMailboxDto ePuapMailboxDto = GetEPuapMailboxDto(ePuapMailbox);
                dataContext.EPuapMailboxDtos.InsertOnSubmit(ePuapMailboxDto);
                dataContext.SubmitChanges();

                // The Id is copied back after SubmitChanges, when the insert has run, so the
                // caller's entity carries the row's key.
                ePuapMailbox.Id = ePuapMailboxDto.Id;
            }
        }

        public void UpdateEPuapMailbox(EPuapMailbox ePuapMailbox)
        {
            using (eDeklaracjeDataContext dataContext = Helper.GetDataContext(this.connectionType, this.connectionString))
            {
                EPuapMailboxDto ePuapMailboxDto = GetEPuapMailboxDto(ePuapMailbox);
                // Attach and then Refresh with KeepCurrentValues makes the stored row the original
                // values, so SubmitChanges updates every column where the mapped DTO differs.
                dataContext.EPuapMailboxDtos.Attach(ePuapMailboxDto);
                dataContext.Refresh(RefreshMode.KeepCurrentValues, ePuapMailboxDto);
                dataContext.SubmitChanges();
            }
        }

        public void DeleteEPuapMailbox(int id)
        {
            using (eDeklaracjeDataContext dataContext = Helper.GetDataContext(this.connectionType, this.connectionString))
            {
                // SingleOrDefault returns null for an unknown id, and then nothing is deleted.
                EPuapMailboxDto ePuapMailboxDto = dataContext.EPuapMailboxDtos.Where(x => x.Id == id).SingleOrDefault();
                if (ePuapMailboxDto != null)
                    dataContext.EPuapMailboxDtos.DeleteOnSubmit(ePuapMailboxDto);
                // When no row matched, SubmitChanges is still called but has nothing queued, so an
                // unknown id is not an error.
                dataContext.SubmitChanges();
            }
        }

        public List<EPuapMailbox> GetAllEPuapMailbox()
        {
            using (eDeklaracjeDataContext dataContext = Helper.GetDataContext(this.connectionType, this.connectionString))
            {
                List<EPuapMailbox> ePuapMailboxList = new List<EPuapMailbox>();

                // Mailboxes are sorted by owner name, then by mailbox name. The list is
                // materialized before mapping, while the context is open.
                List<EPuapMailboxDto> ePuapMailboxDtoList = dataContext.EPuapMailboxDtos.OrderBy(p => p.MailboxOwnerName).ThenBy(p => p.MailboxName).ToList();
                foreach (EPuapMailboxDto ePuapMailboxDto in ePuapMailboxDtoList)
                {
                    ePuapMailboxList.Add(GetEPuapMailbox(ePuapMailboxDto));
                }

                return ePuapMailboxList;
            }
        }

        public EPuapMailbox GetEPuapMailboxById(int id)
        {
            using (eDeklaracjeDataContext dataContext = Helper.GetDataContext(this.connectionType, this.connectionString))
            {
                // SingleOrDefault gives null when no row has this id, and GetEPuapMailbox then
                // returns null.
                EPuapMailboxDto ePuapMailboxDto = dataContext.EPuapMailboxDtos.Where(x => x.Id == id).SingleOrDefault();

                return GetEPuapMailbox(ePuapMailboxDto);
            }
        }

        public EPuapMailbox GetEPuapMailboxByAddress(string address)
        {
            using (eDeklaracjeDataContext dataContext = Helper.GetDataContext(this.connectionType, this.connectionString))
            {
                // FirstOrDefault returns one row if several share the address; with no ordering,
                // which one is not fixed. It returns null when none match.
                EPuapMailboxDto ePuapMailboxDto = dataContext.EPuapMailboxDtos.Where(x => x.MailboxAddress == address).FirstOrDefault();

                return GetEPuapMailbox(ePuapMailboxDto);
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Returns null for a null DTO, which is how the lookup methods report a mailbox that was
        /// not found.
        /// </summary>
        private EPuapMailbox GetEPuapMailbox(EPuapMailboxDto mailboxDto)
        {
            EPuapMailbox ePuapMailbox = null;
            if (mailboxDto != null)
            {
                ePuapMailbox = new EPuapMailbox()
                {
                    Id = mailboxDto.Id,
                    MailboxAddress = mailboxDto.MailboxAddress,
                    MailboxName = mailboxDto.MailboxName,
                    MailboxOwner = mailboxDto.MailboxOwnerName
                };
            }

            return ePuapMailbox;
        }

        /// <summary>
        /// Id is copied so that an update attaches to the row with that key.
        /// </summary>
        private EPuapMailboxDto GetEPuapMailboxDto(EPuapMailbox mailbox)
        {
            EPuapMailboxDto ePuapMailboxDto = new EPuapMailboxDto()
            {
                Id = mailbox.Id,
                MailboxAddress = mailbox.MailboxAddress,
                MailboxName = mailbox.MailboxName,
                MailboxOwnerName = mailbox.MailboxOwner
            };

            return ePuapMailboxDto;
        }
        #endregion
    }
}
