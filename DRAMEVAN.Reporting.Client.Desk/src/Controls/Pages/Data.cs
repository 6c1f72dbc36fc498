/*
 * Holds the state handed to the desktop client's pages: the identifiers of the object to show,
 * page numbers, server references, local files and list filter text. Types for list pages derive
 * from BaseObjectListPageData, which keeps a raw filter string, its parsed words and two row
 * handles. UsersFilterPageData does the same parsing for two separate filters and is shared by the
 * message details and message groups data. Most classes are plain holders filled only by
 * constructors, and any field a constructor does not assign keeps its default value of null, false
 * or 0.
 */
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.DataSource;
using System;
using System.Collections.Generic;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    /// <summary>
    /// Adds only a page number to the shared list filter state.
    /// </summary>
    internal class ParticipantListPageData : BaseObjectListPageData
    {
        internal int PageNumber;

        internal ParticipantListPageData(int pageNumber) : base()
        {
            PageNumber = pageNumber;
        }
    }

    /// <summary>
    /// Page number for the request list, optionally narrowed to one participant.
    /// </summary>
    internal class RequestListPageData : BaseObjectListPageData
    {
        internal int PageNumber;
        /// <summary>
        /// Stays null when the single-argument constructor is used. RequestPageData uses
        /// string.Empty for the same case, so code reading both should handle both.
        /// </summary>
        internal string ParticipantGuid;

        internal RequestListPageData(int pageNumber) : base()
        {
            PageNumber = pageNumber;
        }
        internal RequestListPageData(int pageNumber, string participantGuid) : base()
        {
            PageNumber = pageNumber;
            ParticipantGuid = participantGuid;
        }
    }

    /// <summary>
    /// Extends the request list state with a flag set from the downloadRequest argument; its
    /// constructors all chain to the single-argument base constructor.
    /// </summary>
    internal class RequestArchiveListPageData : RequestListPageData
    {
        internal bool DownloadRequest;

        /// <summary>
        /// ParticipantGuid stays null here because the base constructor used does not set it.
        /// </summary>
        internal RequestArchiveListPageData(int pageNumber) : base(pageNumber)
        {
            DownloadRequest = false;
        }
        internal RequestArchiveListPageData(int pageNumber, bool downloadRequest) : base(pageNumber)
        {
            DownloadRequest = downloadRequest;
        }
        /// <summary>
        /// ParticipantGuid is assigned after base(pageNumber) has run, giving the same result as
        /// the two-argument base constructor.
        /// </summary>
        internal RequestArchiveListPageData(int pageNumber, bool downloadRequest, string participantGuid) : base(pageNumber)
        {
            DownloadRequest = downloadRequest;
            ParticipantGuid = participantGuid;
        }
    }

    /// <summary>
    /// Identifies one request; unlike the list data, its fields cannot change after construction.
    /// </summary>
    internal class RequestPageData
    {
        internal readonly string RequestGuid;
        internal readonly string ParticipantGuid;

        internal RequestPageData(string requestGuid)
        {
            RequestGuid = requestGuid;
            // Uses an empty string rather than null, so readers can compare or print it without a
            // null check.
            ParticipantGuid = string.Empty;
        }
        internal RequestPageData(string requestGuid, string participantGuid)
        {
            RequestGuid = requestGuid;
            ParticipantGuid = participantGuid;
        }
    }

    internal class TemplateFileOpenPageData
    {
        internal readonly string FileVersionGuid;
        internal readonly string RequestGuid;

        internal TemplateFileOpenPageData(string fileVersionGuid, string requestGuid)
        {
            FileVersionGuid = fileVersionGuid;
            RequestGuid = requestGuid;
        }
    }

    /// <summary>
    /// Identifies either one response by guid or a list of responses for a request.
    /// </summary>
    internal class ResponsePageData
    {
        internal readonly string RequestGuid;
        internal readonly string ResponseGuid;
        internal readonly bool MultipleResponses;
        internal readonly List<Response> Responses;

        internal ResponsePageData(string requestGuid, string responseGuid)
        {
            RequestGuid = requestGuid;
            ResponseGuid = responseGuid;
            MultipleResponses = false;
        }
        internal ResponsePageData(string requestGuid, string responseGuid, bool multipleResponses)
        {
            RequestGuid = requestGuid;
            ResponseGuid = responseGuid;
            MultipleResponses = multipleResponses;
        }

        /// <summary>
        /// Sets MultipleResponses to true and ResponseGuid to string.Empty. The other two
        /// constructors leave Responses null, so only this constructor supplies a list.
        /// </summary>
        internal ResponsePageData(string requestGuid, List<Response> responses)
        {
            RequestGuid = requestGuid;
            ResponseGuid = string.Empty;
            MultipleResponses = true;
            Responses = responses;
        }
    }

    /// <summary>
    /// Each constructor fills only one of LocalXLSFiles and Template, and the other stays null, so
    /// readers must check which one is present.
    /// </summary>
    internal class LocalFilesPageData
    {
        internal readonly string RequestGuid;
        internal readonly List<LocalFileXLS> LocalXLSFiles;
        internal readonly Template Template;

        internal LocalFilesPageData(string requestGuid, Template tpl)
        {
            RequestGuid = requestGuid;
            Template = tpl;
        }

        internal LocalFilesPageData(string requestGuid, List<LocalFileXLS> localXlsFiles)
        {
            RequestGuid = requestGuid;
            LocalXLSFiles = localXlsFiles;
        }
    }

    internal class FileStoragePageData : BaseObjectListPageData
    {
        internal readonly List<StorageFile> StorageFiles;
        /// <summary>
        /// StorageFiles stays null with this constructor.
        /// </summary>
        internal FileStoragePageData() : base() { }

        internal FileStoragePageData(List<StorageFile> storFiles) : base()
        {
            StorageFiles = storFiles;
        }
    }

    /// <summary>
    /// The flag is public, unlike most fields here. The second constructor has no explicit base()
    /// call, but the base constructor still runs implicitly.
    /// </summary>
    internal class ReservePlatformPageData : BaseObjectListPageData
    {
        public bool AfterSuccessLogin;
        internal ReservePlatformPageData() : base() { }

        internal ReservePlatformPageData(bool afterSuccessLogin)
        {
            AfterSuccessLogin = afterSuccessLogin;
        }
    }

    internal class SettingsPageData
    {
        internal bool FromLoginPage;

        internal SettingsPageData(bool fromLoginPage)
        {
            FromLoginPage = fromLoginPage;
        }
    }

    /// <summary>
    /// Shared state for list pages: the filter text typed by the user, the words parsed from it,
    /// and two row handles the page can store.
    /// </summary>
    internal abstract class BaseObjectListPageData
    {
        private readonly char[] _delimiters = new char[] { ' ' };
        /// <summary>
        /// Starts empty, so SetFilter("") changes nothing, while any other value triggers parsing.
        /// </summary>
        internal string RowFilter = string.Empty;
        internal readonly List<string> Filter = new List<string>();

        /// <summary>
        /// Both handles start at int.MinValue and keep that value until a caller assigns them.
        /// </summary>
        internal int FocusedRowHandle = int.MinValue;
        internal int FirstVisibleRowHandle = int.MinValue;

        /// <summary>
        /// Keeps Filter in step with RowFilter and is the only code in this class that changes
        /// either of them.
        /// </summary>
        internal void SetFilter(string rowFilter)
        {
            // Parsing is skipped when the text is unchanged, so calling SetFilter again with the
            // same text leaves the list as it is. A null argument differs from the initial empty
            // string and reaches Trim, which throws NullReferenceException.
            if (RowFilter != rowFilter)
            {
                RowFilter = rowFilter;
                Filter.Clear();
                // Trims the text, lowercases it with the current culture and splits it on single
                // spaces, dropping empty pieces, so "  Foo  bar " becomes ["foo", "bar"] and a
                // string of spaces gives an empty list. Tabs are not delimiters and stay inside a
                // word.
                Filter.AddRange(RowFilter.Trim().ToLower().Split(_delimiters, StringSplitOptions.RemoveEmptyEntries));
            }
        }

    }


    internal class NormDocListPageData : BaseObjectListPageData
    {
        public NormDocListPageData() : base() { }
    }


     //для просмотра выбраннной норм.документа
    internal class NormDocPageData
    {
        internal readonly string NormDocGuid;

        internal NormDocPageData(string normDocGuid)
        {
            NormDocGuid = normDocGuid;
        }
    }


    internal class DecisionListPageData : BaseObjectListPageData
    {
        public DecisionListPageData() : base() { }
    }

     //для просмотра выбраннного декрета
    internal class DecisionPageData
    {
        internal readonly string DecisionGuid;

        internal DecisionPageData(string decisionGuid)
        {
            DecisionGuid = decisionGuid;
        }
    }


    internal class IndicatorListPageData : BaseObjectListPageData
    {
        public IndicatorListPageData() : base() { }
    }

     //для просмотра выбраннного индикатора
    internal class IndicatorPageData
    {
        internal readonly string IndicatorGuid;

        internal IndicatorPageData(string indicatorGuid)
        {
            IndicatorGuid = indicatorGuid;
        }
    }

    internal class TemplateBlankListPageData : BaseObjectListPageData
    {
        public TemplateBlankListPageData() : base() { }
    }

     //для просмотра выбраннного бланка
    internal class TemplateBlankPageData
    {
        internal readonly string TemplateBlankGuid;

        internal TemplateBlankPageData(string templateBlankGuid)
        {
            TemplateBlankGuid = templateBlankGuid;
        }
    }

    /// <summary>
    /// Carries only the start date for the monitoring schedule page.
    /// </summary>
    internal class MonitoringSchedulePageData
    {
        internal readonly DateTime StartDate;

        internal MonitoringSchedulePageData(DateTime startDate)
        {
            StartDate = startDate;
        }
    }

    internal class TariffSetBlankListPageData : BaseObjectListPageData
    {
        public TariffSetBlankListPageData() : base() { }
    }

    /// <summary>
    /// Pairs a message guid with the server it belongs to.
    /// </summary>
    internal class MessagePageData
    {
        internal readonly string MessageGuid;
        internal readonly RemoteServerBase Server;
        internal MessagePageData(string messageGuid, RemoteServerBase server)
        {
            MessageGuid = messageGuid;
            Server = server;
        }
    }

    /// <summary>
    /// Keeps two filters that are independent of each other, one for users and one for
    /// participants, each as raw text and parsed words. ShowChecked defaults to false.
    /// </summary>
    internal class UsersFilterPageData
    {
        protected readonly char[] _delimiters = new char[] { ' ' };
        internal string RawFilterUser = string.Empty;
        internal readonly List<string> FilterUser = new List<string>();
        internal string RawFilterParticipant = string.Empty;
        internal readonly List<string> FilterParticipant = new List<string>();
        internal bool ShowChecked;

        /// <summary>
        /// Applies the same rule as BaseObjectListPageData.SetFilter: the text is reparsed only
        /// when it changes, trimmed, lowercased and split on spaces with empty pieces removed. The
        /// method is virtual, so a subclass may replace it.
        /// </summary>
        internal virtual void SetFilterUser(string rawFilterUser)
        {
            if (RawFilterUser != rawFilterUser)
            {
                RawFilterUser = rawFilterUser;
                FilterUser.Clear();
                FilterUser.AddRange(RawFilterUser.Trim().ToLower().Split(_delimiters, StringSplitOptions.RemoveEmptyEntries));
            }
        }

        /// <summary>
        /// Same as SetFilterUser, but it changes only the participant filter. Setting one filter
        /// leaves the other untouched.
        /// </summary>
        internal virtual void SetFilterParticipant(string rawFilterParticipant)
        {
            if (RawFilterParticipant != rawFilterParticipant)
            {
                RawFilterParticipant = rawFilterParticipant;
                FilterParticipant.Clear();
                FilterParticipant.AddRange(RawFilterParticipant.Trim().ToLower().Split(_delimiters, StringSplitOptions.RemoveEmptyEntries));
            }
        }
    }

    /// <summary>
    /// Adds to the user filters the message, its server and an optional user group.
    /// </summary>
    internal class MessageDetailsPageData : UsersFilterPageData
    {
        internal readonly string MessageGuid;
        internal readonly RemoteServerBase Server;
        internal readonly MessageUserGroup Group;

        /// <summary>
        /// Group stays null with this constructor.
        /// </summary>
        internal MessageDetailsPageData(string messageGuid, RemoteServerBase server)
        {
            MessageGuid = messageGuid;
            Server = server;
        }

        internal MessageDetailsPageData(string messageGuid, RemoteServerBase server, MessageUserGroup group)
        {
            MessageGuid = messageGuid;
            Server = server;
            Group = group;
        }
    }

    /// <summary>
    /// Holds the server and the request list passed in; the list reference itself is stored, so
    /// later changes to that list are visible through this object.
    /// </summary>
    internal class MainMenuRequestCommandData
    {
        internal readonly DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer.RemoteServerBase Server;
        internal readonly List<Request> Requests;

        internal MainMenuRequestCommandData(DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer.RemoteServerBase server, List<Request> requests)
        {
            Server = server;
            Requests = requests;
        }
    }

    internal class MessageGroupsPageData : UsersFilterPageData
    {
        internal readonly string MessageGuid;
        internal readonly RemoteServerBase Server;
        /// <summary>
        /// The server comes before the message guid here, the reverse of the order used by
        /// MessagePageData and MessageDetailsPageData.
        /// </summary>
        internal MessageGroupsPageData(RemoteServerBase server, string messageGuid)
        {
            Server = server;
            MessageGuid = messageGuid;
        }
    }
}
