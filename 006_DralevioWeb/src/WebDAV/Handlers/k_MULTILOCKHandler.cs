/*
 * Handles a request that locks several resources at once. ReadRequest parses the XML body into an
 * r_RequestData holding scope, depth, user and target URIs. WriteResponse receives that struct as
 * an object and casts it back. It checks every target, locks each one in the shared k_LockPool,
 * and sorts the outcomes into granted and refused groups. Granted locks may be saved to file, and
 * both groups go back in one multistatus body built by WriteMultiStatusResponse.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Principal;
using System.Web;
using System.Xml;

using Dralevio.Common.FileSystem;
using Dralevio.Web.WebDAV.Lock;


namespace Dralevio.Web.WebDAV.Handlers
{
  public class k_MULTILOCKHandler:k_HandlerBase
  {
    public k_MULTILOCKHandler()
    {
    }

    public k_MULTILOCKHandler(IResourceGuard resourceGuard, IFileSystemSource ak_FSSource, string as_VirtualRoot)
      : base(resourceGuard, ak_FSSource, as_VirtualRoot)
    {
    }

    /// <summary>
    /// Scope defaults to Shared when no lockscope element appears, and depth comes from
    /// ReadRequestDepth rather than the body. Malformed XML, an unknown child element, a scope
    /// other than exclusive or shared, and a locktype other than write each end in a bad-request
    /// exception.
    /// </summary>
    protected override object ReadRequest(HttpContext ak_Context, HttpRequest ak_Request)
    {
      IFileSystem ak_FS = GetFileSystem(ak_Context);
      if (ak_FS == null) {
        throw CreateUnauthorizedRequestException();
      }

      r_RequestData lk_RequestData = new r_RequestData();
      lk_RequestData.me_LockScope = e_LockScope.Shared;
      lk_RequestData.me_Depth = ReadRequestDepth(ak_Request);
      lk_RequestData.mk_ResourcesToLock = new List<Uri>();

      string ls_Owner = null;
      try {
        using (XmlReader lk_Reader = CreateRequestReader(ak_Request)) {
          // Anything before the multilock element in the DAV namespace is skipped; a body without
          // that element is rejected.
          if (!lk_Reader.ReadToFollowing("multilock", DAVNS)) {
            throw CreateBadRequestException();
          }

          // Each child is read through ReadSubtree, so disposing the subtree reader leaves the
          // outer reader on that child's end tag. The next Read then moves past all its
          // descendants, and end tags and other non-element nodes fall through the continue.
          while (lk_Reader.Read()) {
            if (lk_Reader.MoveToContent() != XmlNodeType.Element) { continue; }

            switch (lk_Reader.LocalName.ToLower(System.Globalization.CultureInfo.InvariantCulture)) {
              case "lockscope":
                using (XmlReader lk_ScopeReader = lk_Reader.ReadSubtree()) {
                  if (!lk_ScopeReader.Read()) {
                    throw CreateBadRequestException();
                  }
                  // ReadStartElement steps past the lockscope tag itself, so LocalName now names
                  // its first child, for example exclusive in <lockscope><exclusive/></lockscope>.
                  lk_ScopeReader.ReadStartElement();
                  if (lk_ScopeReader.LocalName.ToLower(System.Globalization.CultureInfo.InvariantCulture) == "exclusive") {
                    lk_RequestData.me_LockScope = e_LockScope.Exclusive;
                  } else if (lk_ScopeReader.LocalName.ToLower(System.Globalization.CultureInfo.InvariantCulture) == "shared") {
                    lk_RequestData.me_LockScope = e_LockScope.Shared;
                  } else {
                    throw CreateBadRequestException();
                  }
                }
                break;

              case "locktype":
                using (XmlReader lk_TypeReader = lk_Reader.ReadSubtree()) {
                  if (!lk_TypeReader.Read()) {
                    throw CreateBadRequestException();
                  }
                  lk_TypeReader.ReadStartElement();
                  if (lk_TypeReader.LocalName.ToLower(System.Globalization.CultureInfo.InvariantCulture) != "write") {
                    throw CreateBadRequestException();
                  }
                }
                break;

              case "owner":
                using (XmlReader lk_OwnerReader = lk_Reader.ReadSubtree()) {
                  if (!lk_OwnerReader.Read()) {
                    throw CreateBadRequestException();
                  }
                  lk_OwnerReader.ReadStartElement();
                  // Only an href child sets the owner; any other child is ignored and the owner
                  // stays null.
                  if (lk_OwnerReader.LocalName.ToLower(System.Globalization.CultureInfo.InvariantCulture) == "href") {
                    ls_Owner = lk_OwnerReader.ReadElementContentAsString();
                  }
                }
                break;

              case "locktarget":
                using (XmlReader lk_Locktarget = lk_Reader.ReadSubtree()) {
                  // Past the start tag the reader sits on the text node, whose Value is taken as
                  // the target URI. Each locktarget adds one entry, duplicates included.
                  lk_Locktarget.ReadStartElement();
                  lk_RequestData.mk_ResourcesToLock.Add(new Uri(lk_Locktarget.Value));
                }
                break;

              default:
                throw CreateBadRequestException();
            }
          }
        }
      } catch (XmlException) {
        throw CreateBadRequestException();
      }
      
      IPrincipal lk_Principal = ak_Context.User;
      
      // The user name is null when the context carries no principal.
      lk_RequestData.mr_User = new r_User((lk_Principal != null) ? lk_Principal.Identity.Name : null, ls_Owner);

      return lk_RequestData;
    }

    protected override void WriteResponse(object ak_RequestData, HttpContext ak_Context, HttpResponse ak_Response)
    {
      IFileSystem ak_FS = GetFileSystem(ak_Context);
      if (ak_FS == null) {
        throw CreateUnauthorizedRequestException();
      }

      k_LockPool lk_LockPool = EnsureLockPool(ak_Context);

      List<k_LockInfo> lk_NewLocks = new List<k_LockInfo>();
      List<k_LockInfo> lk_FailedLocks = new List<k_LockInfo>();

      r_RequestData lk_RequestData = (r_RequestData)ak_RequestData;

      // This first pass rejects the whole request with 404 or 403 before any lock is taken, so a
      // missing or read-only target leaves the pool unchanged. Targets whose file name starts with
      // a dot are skipped in both passes and appear in neither group.
      foreach (Uri lk_ResourceToCheck in lk_RequestData.mk_ResourcesToLock) {
        string ls_CheckPath = HRefToPath(ms_VirtualRoot, lk_ResourceToCheck.LocalPath, false, ak_FS);
        if (Path.GetFileName(ls_CheckPath).StartsWith(".")) {
          continue;
        }
        FileAttributes lk_CheckAttributes;
        if (!ak_FS.TryGetAttributes(ls_CheckPath, out lk_CheckAttributes)) {
          throw CreateHttpException(HttpStatusCode.NotFound);
        }
        if ((lk_CheckAttributes & FileAttributes.ReadOnly) != 0) {
          throw CreateHttpException(HttpStatusCode.Forbidden);
        }
      }

      // A refused target does not undo locks already granted for earlier targets; the loop simply
      // continues.
      foreach (Uri lk_ResourceToLock in lk_RequestData.mk_ResourcesToLock) {
        string ls_Path = HRefToPath(ms_VirtualRoot, lk_ResourceToLock.LocalPath, false, ak_FS);
        string ls_Base =
          lk_ResourceToLock.GetComponents(UriComponents.SchemeAndServer, UriFormat.UriEscaped);

        if (Path.GetFileName(ls_Path).StartsWith(".")) {
          continue;
        }

        FileAttributes lk_Attributes;

        if (!ak_FS.TryGetAttributes(ls_Path, out lk_Attributes)) {
          throw CreateHttpException(HttpStatusCode.NotFound);
        }

        if ((lk_Attributes & FileAttributes.ReadOnly) != 0) {
          throw CreateHttpException(HttpStatusCode.Forbidden);
        }

        // Locks returned for the path with the true flag are updated with ExpireOnly before
        // lockability is tested.
        List<k_LockInfo> lk_ExpiredLocks = lk_LockPool.GetAvailableLocks(ls_Path, true);
        foreach (k_LockInfo lk_ExpiredLock in lk_ExpiredLocks) {
          k_LockInfo lk_ReadOnlyCopy = lk_ExpiredLock;
          lk_LockPool.UpdateLock(ref lk_ReadOnlyCopy, k_LockPool.e_LockUpdate.ExpireOnly);
        }

        if ((lk_Attributes & FileAttributes.Directory) == 0) {
          if (!lk_LockPool.GetIsLockable(ls_Path, lk_RequestData.me_LockScope, lk_RequestData.mr_User, false)) {
            List<k_LockInfo> lk_CurentLocks = lk_LockPool.GetAvailableLocks(ls_Path, false);
            // The refused group receives the locks currently held on the path, not the requested
            // one, so the failure part of the response lists existing tokens.
            lk_FailedLocks.AddRange(lk_CurentLocks);
            continue;
          }

          // Files are locked non-recursively with TimeSpan.MaxValue as the timeout.
          k_LockInfo lk_NewLock =
            lk_LockPool.Lock(ls_Path, TimeSpan.MaxValue, lk_RequestData.me_LockScope, lk_RequestData.mr_User, false);

          lk_NewLocks.Add(lk_NewLock);
        } else {
          // Only depth Infinity locks a directory's contents too; any other depth locks the
          // directory alone.
          bool lb_Recurise = (lk_RequestData.me_Depth == e_RequestDepth.Infinity);

          List<k_LockInfo> lk_PreventingLocks =
            lk_LockPool.GetLockPreventingLocks(ls_Path, lk_RequestData.me_LockScope, lk_RequestData.mr_User, lb_Recurise);

          if (lk_PreventingLocks.Count == 0) {
            k_LockInfo lk_NewLock =
              lk_LockPool.Lock(ls_Path, TimeSpan.MaxValue, lk_RequestData.me_LockScope, lk_RequestData.mr_User, lb_Recurise);
            lk_NewLocks.Add(lk_NewLock);
          } else {
            List<k_LockInfo> lk_CurentLocks = lk_LockPool.GetAvailableLocks(ls_Path, false);
            lk_FailedLocks.AddRange(lk_CurentLocks);
          }
        }
      }

      // We have locks to persist
      if ((lk_NewLocks.Count != 0) && (ak_Context.Request.Headers["Persistent"] == "true")) {
        lk_LockPool.SaveToFile();
      }

      ak_Response.StatusCode = k_HttpStatusCodeEx.MultiStatus;

      ak_Response.ClearContent();
      ak_Response.ContentType = "text/html";

      using (XmlWriter lk_Writer = CreateResponseWriter(ak_Response)) {
        lk_Writer.WriteStartDocument();

        // Refused locks are written before granted ones. When both groups are empty, for example
        // because every target began with a dot, the multistatus element is empty.
        lk_Writer.WriteStartElement(DAVPRE, "multistatus", DAVNS);
      
        // Write out failed locks
        if (lk_FailedLocks.Count != 0) {
          WriteMultiStatusResponse(lk_Writer, lk_FailedLocks, ak_FS, true);
        }

        // Write out successful locks
        if (lk_NewLocks.Count != 0) {
          WriteMultiStatusResponse(lk_Writer, lk_NewLocks, ak_FS, false);
        }

        lk_Writer.WriteEndElement();
        lk_Writer.WriteEndDocument();
      }
    }


    /// <summary>
    /// Writes one response element for a whole group, with a propstat for each lock holding its
    /// href and token. A single status then follows for all of them: two refused locks give two
    /// propstat elements and one 424 status.
    /// </summary>
    protected void WriteMultiStatusResponse(XmlWriter writer, List<k_LockInfo> ak_LockInfos, IFileSystem ak_FS, bool failedDependencyStatus)
    {
      writer.WriteStartElement(DAVPRE, "response", DAVNS);

      foreach (k_LockInfo lk_LockInfo in ak_LockInfos) {
        writer.WriteStartElement(DAVPRE, "propstat", DAVNS);

        string ls_ResourceUri = lk_LockInfo.ResourceUri;
        writer.WriteElementString(DAVPRE, "href", DAVNS, ls_ResourceUri);

        writer.WriteElementString(DAVPRE, "locktoken", DAVNS, lk_LockInfo.Token.ToString());

        writer.WriteEndElement();
      }

      if (failedDependencyStatus) {
        writer.WriteElementString(DAVPRE, "status", DAVNS, "HTTP/1.1 424 Failed Dependency");
      } else {
        writer.WriteElementString(DAVPRE, "status", DAVNS, "HTTP/1.1 200 Ok");
      }

      writer.WriteEndElement();
    }


    /// <summary>
    /// Carries the parsed request from ReadRequest to WriteResponse. Because it is a struct, the
    /// cast in WriteResponse unboxes a copy.
    /// </summary>
    private struct r_RequestData
    {
      public e_RequestDepth me_Depth;
      public e_LockScope me_LockScope;
      public r_User mr_User;
      /// <summary>
      /// Targets are kept in document order, and WriteResponse locks them in that order.
      /// </summary>
      public List<Uri> mk_ResourcesToLock;
    }
  }
}
