/*
 * Resolves folder identifiers to slash-separated paths of agency names by walking each folder's
 * ParentAgencyUuid chain up to a root, with Agency rows serving as the folders. GetFolderPath
 * queries the database once per level of the chain. GetFoldersPaths loads every row's id, name and
 * parent in one query and walks the chains in memory for many identifiers. Both give an empty
 * string for an identifier that matches no row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ConfigurationJob.Application.Jobs;
using ConfigurationJob.Infrastructure.Common;
using ConfigurationJob.Infrastructure.DAO;
using Microsoft.EntityFrameworkCore;

namespace ConfigurationJob.Infrastructure.Repositories
{
    public class FolderRepositoryAsync : GenericRepositoryAsync<Agency>, IFolderRepositoryAsync
    {
        public FolderRepositoryAsync(ApplicationDbContext dbContext) : base(dbContext)
        {
        }


        public async Task<string> GetFolderPath(string folderId, CancellationToken cancellationToken)
        {
            // Projects only the three columns the walk needs; an unknown folderId returns an empty
            // string below.
            var folder = await this.DbSet
                                    .Select(f => new
                                    {
                                        AgencyUuid = f.AgencyUuid,
                                        AgencyName = f.AgencyName,
                                        ParentAgencyUuid = f.ParentAgencyUuid,
                                    })
                                    .FirstOrDefaultAsync(f => f.AgencyUuid == folderId, cancellationToken);

            if (folder == null)
                return string.Empty;

            StringBuilder fullPath = new StringBuilder(folder.AgencyName);
            // Each pass fetches the parent and prepends its name, so folder C under B under A
            // gives "A/B/C"; the loop stops at a row with no parent, or when the parent id matches
            // no row, keeping the path built so far.
            while (folder?.ParentAgencyUuid != null)
            {
                folder = await this.DbSet
                                    .Select(f => new
                                    {
                                        AgencyUuid = f.AgencyUuid,
                                        AgencyName = f.AgencyName,
                                        ParentAgencyUuid = f.ParentAgencyUuid,
                                    })
                          .FirstOrDefaultAsync(f => f.AgencyUuid == folder.ParentAgencyUuid, cancellationToken);

                if (folder != null)
                {
                    fullPath.Insert(0, folder.AgencyName + "/");
                }
            }

            return fullPath.ToString();
        }

        public async Task<Dictionary<string, string>> GetFoldersPaths(IEnumerable<string> folderUuids, CancellationToken cancellationToken)
        {
            var folders = await this.DbSet
                                     .Select(f => new
                                     {
                                         AgencyUuid = f.AgencyUuid,
                                         AgencyName = f.AgencyName,
                                         ParentAgencyUuid = f.ParentAgencyUuid,
                                     })
                                     .ToListAsync(cancellationToken);

            // ToDictionary throws if two rows share an AgencyUuid.
            var foldersDict = folders.ToDictionary(f => f.AgencyUuid);

            var results = new Dictionary<string, string>();

            // Distinct means each identifier is resolved once, however often it appears in the
            // input.
            foreach (var folderUuid in folderUuids.Distinct())
            {
                // Empty or unknown identifiers map to an empty string; a null one is skipped
                // because it cannot be a dictionary key.
                if (string.IsNullOrEmpty(folderUuid) || !foldersDict.ContainsKey(folderUuid))
                {
                    if (folderUuid != null)
                        results[folderUuid] = string.Empty;
                    continue;
                }

                var pathParts = new List<string>();
                var currentFolder = foldersDict[folderUuid];

                // Names are inserted at the front, so the path reads from the root down to the
                // requested folder; a missing parent ends the walk, as in GetFolderPath.
                while (currentFolder != null)
                {
                    pathParts.Insert(0, currentFolder.AgencyName);

                    if (string.IsNullOrEmpty(currentFolder.ParentAgencyUuid) ||
                        !foldersDict.TryGetValue(currentFolder.ParentAgencyUuid, out currentFolder))
                        break;
                }

                results[folderUuid] = string.Join("/", pathParts);
            }

            return results;
        }
    }
}
