/*
 * Counts rows of PEMIS.PMIS.soyeu that pass fixed combinations of filters and returns each count
 * as an int. A Sql object holds one connection string, and its constructor first tries to open it
 * and switch to the PEMIS database, recording the outcome in _Pemis. Each counting method opens
 * its own SqlConnection and picks one of two command texts by its nu flag, where the second text
 * adds ma_gioitinh = 0. It then binds @mashcc against the first eight characters of shcc, fills a
 * DataTable and converts the single cell. Several methods splice caller-built SQL text into the
 * command, and TongHopThongTin and TongHopThongTinCVDGiao each run eight such counts into an array
 * with a fixed layout.
 */
using System;
using System.Data.SqlClient;
using System.Data;

namespace SQLMnE
{
    /// <summary>
    /// Keeps no open connection between calls. Its state is just the connection string and the
    /// probe flag, and each public method is self-contained, so the methods can be called in any
    /// order after construction.
    /// </summary>
    public class Sql
    {
        /// <summary>
        /// Connection string read by the constructor probe and by every counting method, each of
        /// which builds a fresh SqlConnection from it. The field is public and writable, so
        /// assigning it later redirects later counts without rerunning the probe or updating
        /// _Pemis.
        /// </summary>
        public string _Connection;
        /// <summary>
        /// Result of the constructor's PEMIS probe: true only when opening the connection and
        /// switching to PEMIS both succeeded. Only the constructor assigns it, and the counting
        /// methods run their queries whatever its value.
        /// </summary>
        public bool _Pemis = false;

        /// <summary>
        /// _Connection must be assigned before the probe, because CheckPMIS builds its connection
        /// from that field; swapping the two lines would probe with a null connection string. A
        /// failed probe does not throw here, so the object is still created and the failure shows
        /// only as _Pemis staying false.
        /// </summary>
        public Sql(string Connection)
        {
            _Connection = Connection;
            // The probe runs during construction, so building a Sql object costs one connection
            // attempt and waits for as long as that attempt takes, up to the timeout given in the
            // connection string.
            if (CheckPMIS()) _Pemis = true;
        }
        /// <summary>
        /// Returns true only when the connection opens and the switch to PEMIS succeeds. Every
        /// exception on the way, from a malformed connection string to an unreachable server, is
        /// caught and becomes false. The using block disposes the connection on both return paths,
        /// so the probe leaves no connection open.
        /// </summary>
        private bool CheckPMIS()
        {
            using (SqlConnection openCon = new SqlConnection(_Connection))
            {
                try
                {
                    openCon.Open();
                    // ChangeDatabase moves this open connection to the PEMIS database and throws
                    // if that database is absent or the login may not use it; the catch below
                    // turns that into false.
                    openCon.ChangeDatabase("PEMIS");
                    // After a successful Open and ChangeDatabase the state is Open, so the true
                    // branch is the one reached; failures leave through the catch instead.
                    if (openCon.State == System.Data.ConnectionState.Open)
                        return true;
                    else
                        return false;
                }
                catch
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Counts soyeu rows with malcbo = '1' whose macvhnay belongs to a cvhnay row in
        /// nhom_cvhnay group '02', '03', '04' or '05'. The rows must also have both nvdang and
        /// ncthuc set, malidonghiviec null, and LEFT(shcc,8) equal to mashcc. The nested IN
        /// subqueries resolve the job code to its group, so a macvhnay absent from cvhnay is not
        /// counted. All the counting methods below repeat this open, fill and convert sequence and
        /// differ only in their WHERE clause and parameters.
        /// </summary>
        public int GiaoVienBienCheDangVien(string mashcc, bool nu)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    // Stays 0 when the table comes back without rows, and that 0 is what the
                    // method then returns.
                    int kq = 0;
                    SqlCommand query;
                    // nu only adds the condition ma_gioitinh = 0 and everything else is identical,
                    // so for the same mashcc the nu = true count is at most the nu = false count.
                    // For example, if 12 rows pass the shared filters and 5 of them have
                    // ma_gioitinh = 0, false returns 12 and true returns 5.
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where malcbo = '1' and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '02' or manhom_cvhnay = '03' or manhom_cvhnay = '04' or manhom_cvhnay = '05')) and nvdang is not NULL and ncthuc is not NULL and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where malcbo = '1' and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '02' or manhom_cvhnay = '03' or manhom_cvhnay = '04' or manhom_cvhnay = '05')) and ma_gioitinh = 0 and nvdang is not NULL and ncthuc is not NULL and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    // Text marks the string as a SQL batch rather than the name of a stored
                    // procedure; it is also the default CommandType.
                    query.CommandType = CommandType.Text;
                    // A null mashcc is replaced because SqlClient treats a parameter whose value
                    // is C# null as not supplied, and the command then fails. The query compares
                    // LEFT(shcc,8), so an eight-character code such as ABCDEFGH matches every shcc
                    // that starts with it. A mashcc of nine or more significant characters matches
                    // no row.
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    // The adapter takes this command as its SelectCommand and reads through the
                    // connection already bound to it.
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    // The connection is opened before Fill, so Fill uses it as it is and leaves it
                    // open for the Close calls below.
                    openCon.Open();
                    // A COUNT without GROUP BY returns exactly one row with one unnamed column,
                    // even when no soyeu row matches; in that case the cell holds 0.
                    da.Fill(dt);
                    da.Dispose();
                    // query.Connection is the same openCon object, so the second Close finds it
                    // already closed. The using block disposes the connection afterwards in any
                    // case, including when Fill throws.
                    openCon.Close();
                    query.Connection.Close();

                    // dt cannot be null at this point, and the row check covers an empty table.
                    // The cell is turned into text and parsed: a COUNT of 37 arrives boxed as an
                    // int, becomes "37" and comes back as 37.
                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                // Any exception from opening the connection, running the query or converting the
                // cell passes on to the caller. The using block has already disposed the
                // connection by the time control reaches here.
                throw ex;
            }
        }
        /// <summary>
        /// Same shape as GiaoVienBienCheDangVien, but malcbo must be one of '2' through '8'. The
        /// group set '02' to '05', the nvdang and ncthuc checks and the malidonghiviec filter are
        /// unchanged, so rows counted here and by the malcbo = '1' method do not overlap.
        /// </summary>
        public int GiaoVienHopDongDangVien(string mashcc, bool nu)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    // The OR list over malcbo is wrapped in parentheses so that the following AND
                    // conditions apply to every malcbo value. Because AND binds tighter than OR,
                    // removing them would limit only the malcbo = '8' rows by group, shcc and the
                    // other filters.
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where (malcbo = '2' or malcbo = '3' or malcbo = '4' or malcbo = '5' or malcbo = '6' or malcbo = '7' or malcbo = '8') and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '02' or manhom_cvhnay = '03' or manhom_cvhnay = '04' or manhom_cvhnay = '05')) and nvdang is not NULL and ncthuc is not NULL and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where (malcbo = '2' or malcbo = '3' or malcbo = '4' or malcbo = '5' or malcbo = '6' or malcbo = '7' or malcbo = '8') and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '02' or manhom_cvhnay = '03' or manhom_cvhnay = '04' or manhom_cvhnay = '05')) and ma_gioitinh = 0 and nvdang is not NULL and ncthuc is not NULL and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    query.CommandType = CommandType.Text;
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();

                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Counts the malcbo = '9' rows for groups '02' to '05' with the same nvdang, ncthuc,
        /// malidonghiviec and shcc-prefix conditions. The two command texts differ only by
        /// ma_gioitinh = 0 and by spacing.
        /// </summary>
        public int GiaoVienThinhGiangDangVien(string mashcc, bool nu)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    // For a mashcc that is not the first eight characters of any shcc, both
                    // branches return 0 rather than throwing.
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where malcbo = '9'  and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '02' or manhom_cvhnay = '03' or manhom_cvhnay = '04' or manhom_cvhnay = '05')) and nvdang is not NULL and ncthuc is not NULL and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where malcbo = '9' and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '02' or manhom_cvhnay = '03' or manhom_cvhnay = '04' or manhom_cvhnay = '05')) and ma_gioitinh = 0 and nvdang is not NULL and ncthuc is not NULL and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    query.CommandType = CommandType.Text;
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();

                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Counts rows whose madantoc is not '01' and has no malcbo condition, so a row counted
        /// here can also be counted by any of the three preceding methods. Because != never holds
        /// for NULL in SQL, rows with a null madantoc are excluded.
        /// </summary>
        public int GiaoVienDanTocDangVien(string mashcc, bool nu)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    // Both branches test madantoc before the job-group subquery; nu again
                    // contributes only the ma_gioitinh = 0 condition.
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where madantoc != '01'  and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '02' or manhom_cvhnay = '03' or manhom_cvhnay = '04' or manhom_cvhnay = '05')) and nvdang is not NULL and ncthuc is not NULL and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where madantoc != '01' and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '02' or manhom_cvhnay = '03' or manhom_cvhnay = '04' or manhom_cvhnay = '05')) and ma_gioitinh = 0 and nvdang is not NULL and ncthuc is not NULL and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    query.CommandType = CommandType.Text;
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();

                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Repeats the malcbo = '1' count with the job-group filter narrowed to nhom_cvhnay group
        /// '01' alone, keeping the nvdang, ncthuc, malidonghiviec and shcc-prefix conditions.
        /// </summary>
        public int CanBoBienCheDangVien(string mashcc, bool nu)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    // The literal '01' sits in each of the four group-'01' DangVien methods
                    // separately, so changing the group here affects this method only.
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where malcbo = '1' and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '01')) and nvdang is not NULL and ncthuc is not NULL and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where malcbo = '1' and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '01')) and ma_gioitinh = 0 and nvdang is not NULL and ncthuc is not NULL and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    query.CommandType = CommandType.Text;
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();

                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Group '01' counterpart of GiaoVienHopDongDangVien: malcbo '2' through '8', parenthesised
        /// for the same precedence reason, with the other DangVien conditions kept.
        /// </summary>
        public int CanBoHopDongDangVien(string mashcc, bool nu)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where (malcbo = '2' or malcbo = '3' or malcbo = '4' or malcbo = '5' or malcbo = '6' or malcbo = '7' or malcbo = '8') and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '01')) and nvdang is not NULL and ncthuc is not NULL and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where (malcbo = '2' or malcbo = '3' or malcbo = '4' or malcbo = '5' or malcbo = '6' or malcbo = '7' or malcbo = '8') and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '01')) and ma_gioitinh = 0 and nvdang is not NULL and ncthuc is not NULL and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    query.CommandType = CommandType.Text;
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();

                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Group '01' rows with malcbo = '9'. An empty mashcc, or one that matches no shcc prefix,
        /// yields 0 rather than an error.
        /// </summary>
        public int CanBoThinhGiangDangVien(string mashcc, bool nu)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where malcbo = '9'  and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '01')) and nvdang is not NULL and ncthuc is not NULL and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where malcbo = '9' and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '01')) and ma_gioitinh = 0 and nvdang is not NULL and ncthuc is not NULL and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    query.CommandType = CommandType.Text;
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();
                    // COUNT returns a single row, so the zero-row branch is a guard rather than a
                    // path the query takes.
                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Group '01' rows whose madantoc is not '01', with no malcbo filter. The two '01' literals
        /// here test different columns, madantoc and manhom_cvhnay, and do not depend on each
        /// other.
        /// </summary>
        public int CanBoDanTocDangVien(string mashcc, bool nu)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where madantoc != '01'  and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '01')) and nvdang is not NULL and ncthuc is not NULL and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where madantoc != '01' and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '01')) and ma_gioitinh = 0 and nvdang is not NULL and ncthuc is not NULL and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    query.CommandType = CommandType.Text;
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();

                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Moves the job-group filter to nhom_cvhnay groups '06' or '07' while keeping malcbo = '1'
        /// and the nvdang, ncthuc and malidonghiviec conditions.
        /// </summary>
        public int NhanVienBienCheDangVien(string mashcc, bool nu)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    // The two group alternatives are the only condition in the innermost
                    // subquery's WHERE, so they need no parentheses there.
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where malcbo = '1' and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '06' or  manhom_cvhnay = '07')) and nvdang is not NULL and ncthuc is not NULL and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where malcbo = '1' and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '06' or  manhom_cvhnay = '07')) and ma_gioitinh = 0 and nvdang is not NULL and ncthuc is not NULL and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    query.CommandType = CommandType.Text;
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();

                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Groups '06' or '07' with malcbo '2' through '8'. Unlike NhanVienHopDong further down,
        /// this list includes '7' and both groups.
        /// </summary>
        public int NhanVienHopDongDangVien(string mashcc, bool nu)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where (malcbo = '2' or malcbo = '3' or malcbo = '4' or malcbo = '5' or malcbo = '6' or malcbo = '7' or malcbo = '8') and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '06' or  manhom_cvhnay = '07')) and nvdang is not NULL and ncthuc is not NULL and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where (malcbo = '2' or malcbo = '3' or malcbo = '4' or malcbo = '5' or malcbo = '6' or malcbo = '7' or malcbo = '8') and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '06' or  manhom_cvhnay = '07')) and ma_gioitinh = 0 and nvdang is not NULL and ncthuc is not NULL and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    query.CommandType = CommandType.Text;
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();

                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Groups '06' or '07' with malcbo = '9'. For example, 3 matching rows of which 2 have
        /// ma_gioitinh = 0 give 3 with nu false and 2 with nu true.
        /// </summary>
        public int NhanVienThinhGiangDangVien(string mashcc, bool nu)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where malcbo = '9'  and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '06' or  manhom_cvhnay = '07')) and nvdang is not NULL and ncthuc is not NULL and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where malcbo = '9' and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '06' or  manhom_cvhnay = '07')) and ma_gioitinh = 0 and nvdang is not NULL and ncthuc is not NULL and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    query.CommandType = CommandType.Text;
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();

                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Groups '06' or '07' with madantoc other than '01' and no malcbo condition, so its count
        /// can overlap those of the three preceding methods.
        /// </summary>
        public int NhanVienDanTocDangVien(string mashcc, bool nu)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where madantoc != '01'  and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '06' or  manhom_cvhnay = '07')) and nvdang is not NULL and ncthuc is not NULL and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where madantoc != '01' and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '06' or  manhom_cvhnay = '07')) and ma_gioitinh = 0 and nvdang is not NULL and ncthuc is not NULL and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    query.CommandType = CommandType.Text;
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();

                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Counts malcbo = '1' rows whose ma_tdchuan equals chuan, for the job groups chosen by the
        /// caller's sqlCapHoc fragment. Unlike the DangVien methods, this one has no nvdang or
        /// ncthuc condition. sqlCapHoc becomes the whole WHERE clause of the nhom_cvhnay subquery,
        /// so it must be a complete condition over that table, for example manhom_cvhnay = '02' or
        /// manhom_cvhnay = '03'.
        /// </summary>
        public int GiaoVienBienCheTheoChuan(string mashcc, bool nu, string chuan, string sqlCapHoc)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    // A null or empty sqlCapHoc leaves the subquery with where followed directly
                    // by a closing parenthesis, which SQL Server rejects; the resulting
                    // SqlException from Fill is rethrown to the caller.
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where malcbo = '1' and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where " + sqlCapHoc + ")) and ma_tdchuan = @chuan  and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where malcbo = '1' and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where " + sqlCapHoc + ")) and ma_tdchuan = @chuan  and ma_gioitinh = 0 and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    query.CommandType = CommandType.Text;
                    // chuan is bound as a parameter, so its text is compared as a value and not
                    // parsed as SQL; null is replaced so that the parameter still carries a value.
                    query.Parameters.AddWithValue("@chuan", chuan ?? string.Empty);
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();

                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Variant of the ma_tdchuan count for malcbo '2' through '8'; the same rules for sqlCapHoc
        /// and chuan apply.
        /// </summary>
        public int GiaoVienHopDongTheoChuan(string mashcc, bool nu, string chuan, string sqlCapHoc)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    // In the nu = true text ma_gioitinh = 0 comes before ma_tdchuan rather than
                    // after it. All the conditions are joined by AND, so their order does not
                    // change the count.
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where (malcbo = '2' or malcbo = '3' or malcbo = '4' or malcbo = '5' or malcbo = '6' or malcbo = '7' or malcbo = '8') and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where " + sqlCapHoc + ")) and ma_tdchuan = @chuan and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where (malcbo = '2' or malcbo = '3' or malcbo = '4' or malcbo = '5' or malcbo = '6' or malcbo = '7' or malcbo = '8') and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where " + sqlCapHoc + ")) and ma_gioitinh = 0 and ma_tdchuan = @chuan and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    query.CommandType = CommandType.Text;
                    query.Parameters.AddWithValue("@chuan", chuan ?? string.Empty);
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();
                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Variant of the ma_tdchuan count for malcbo = '9', with sqlCapHoc spliced in and chuan
        /// and mashcc bound as parameters.
        /// </summary>
        public int GiaoVienThinhGiangTheoChuan(string mashcc, bool nu, string chuan, string sqlCapHoc)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where malcbo = '9'  and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where " + sqlCapHoc + ")) and ma_tdchuan = @chuan and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where malcbo = '9' and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where " + sqlCapHoc + ")) and ma_gioitinh = 0 and ma_tdchuan = @chuan and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    query.CommandType = CommandType.Text;
                    query.Parameters.AddWithValue("@chuan", chuan ?? string.Empty);
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();

                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Variant for madantoc other than '01', with no malcbo filter. Rows with a null madantoc
        /// or a null ma_tdchuan are not counted, because both comparisons are unknown for NULL.
        /// </summary>
        public int GiaoVienDanTocTheoChuan(string mashcc, bool nu, string chuan, string sqlCapHoc)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where madantoc != '01'  and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where " + sqlCapHoc + ")) and ma_tdchuan = @chuan and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where madantoc != '01' and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where " + sqlCapHoc + ")) and ma_gioitinh = 0 and ma_tdchuan = @chuan and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    query.CommandType = CommandType.Text;
                    query.Parameters.AddWithValue("@chuan", chuan ?? string.Empty);
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();

                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Counts malcbo = '1' rows whose manvu equals mamonhoc and whose job group is exactly
        /// caphoc. Here the group is a bound parameter rather than a SQL fragment, so one call
        /// covers one group code; counting several groups takes one call per group.
        /// </summary>
        public int GiaoVienBienCheTheoMonHoc(string mashcc, bool nu, string mamonhoc, string caphoc)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where malcbo = '1' and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = @caphoc)) and manvu = @mamonhoc  and LEFT(shcc,8) = @mashcc and malidonghiviec is null  ", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where malcbo = '1' and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = @caphoc)) and manvu = @mamonhoc  and ma_gioitinh = 0 and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    query.CommandType = CommandType.Text;
                    // SqlClient matches parameters by name, so the order of these AddWithValue
                    // calls does not have to follow their order in the command text.
                    query.Parameters.AddWithValue("@caphoc", caphoc ?? string.Empty);
                    query.Parameters.AddWithValue("@mamonhoc", mamonhoc ?? string.Empty);
                    // mashcc is matched against the first eight characters of shcc, as in the
                    // DangVien methods, and null becomes an empty string.
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();

                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Variant for malcbo '2' through '8' with the same caphoc and mamonhoc parameters; the
        /// parenthesised OR list keeps the other filters applied to each malcbo value.
        /// </summary>
        public int GiaoVienHopDongTheoMonHoc(string mashcc, bool nu, string mamonhoc, string caphoc)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where (malcbo = '2' or malcbo = '3' or malcbo = '4' or malcbo = '5' or malcbo = '6' or malcbo = '7' or malcbo = '8') and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = @caphoc)) and manvu = @mamonhoc and LEFT(shcc,8) = @mashcc and malidonghiviec is null  ", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where (malcbo = '2' or malcbo = '3' or malcbo = '4' or malcbo = '5' or malcbo = '6' or malcbo = '7' or malcbo = '8') and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = @caphoc)) and ma_gioitinh = 0 and manvu = @mamonhoc and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    query.CommandType = CommandType.Text;
                    query.Parameters.AddWithValue("@caphoc", caphoc ?? string.Empty);
                    query.Parameters.AddWithValue("@mamonhoc", mamonhoc ?? string.Empty);
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();
                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Variant for malcbo = '9' with the same caphoc and mamonhoc parameters; a null caphoc or
        /// mamonhoc is sent as an empty string so that every parameter has a value.
        /// </summary>
        public int GiaoVienThinhGiangTheoMonHoc(string mashcc, bool nu, string mamonhoc, string caphoc)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where malcbo = '9'  and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = @caphoc)) and manvu = @mamonhoc and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where malcbo = '9' and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = @caphoc)) and ma_gioitinh = 0 and manvu = @mamonhoc and LEFT(shcc,8) = @mashcc and malidonghiviec is null  ", openCon);
                    query.CommandType = CommandType.Text;
                    query.Parameters.AddWithValue("@caphoc", caphoc ?? string.Empty);
                    query.Parameters.AddWithValue("@mamonhoc", mamonhoc ?? string.Empty);
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();

                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Variant for madantoc other than '01' with the caphoc and mamonhoc filters and no malcbo
        /// condition, so it can overlap the three preceding counts.
        /// </summary>
        public int GiaoVienDanTocTheoMonHoc(string mashcc, bool nu, string mamonhoc, string caphoc)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where madantoc != '01'  and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = @caphoc)) and manvu = @mamonhoc and LEFT(shcc,8) = @mashcc and malidonghiviec is null  ", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where madantoc != '01' and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = @caphoc)) and ma_gioitinh = 0 and manvu = @mamonhoc and LEFT(shcc,8) = @mashcc and malidonghiviec is null  ", openCon);
                    query.CommandType = CommandType.Text;
                    query.Parameters.AddWithValue("@caphoc", caphoc ?? string.Empty);
                    query.Parameters.AddWithValue("@mamonhoc", mamonhoc ?? string.Empty);
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();

                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Counts malcbo = '1' rows in job groups '02' to '05' whose macvdthe holds a value. It
        /// drops the nvdang and ncthuc checks of the DangVien family and keeps the malidonghiviec
        /// and shcc-prefix conditions.
        /// </summary>
        public int GiaoVienBienCheDoanThe(string mashcc, bool nu)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    // Two conditions are applied to macvdthe: is not NULL excludes missing values
                    // and != '' excludes blank ones.
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where malcbo = '1' and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '02' or manhom_cvhnay = '03' or manhom_cvhnay = '04' or manhom_cvhnay = '05')) and macvdthe is not NULL and macvdthe != ''  and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where malcbo = '1' and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '02' or manhom_cvhnay = '03' or manhom_cvhnay = '04' or manhom_cvhnay = '05')) and macvdthe is not NULL and macvdthe != ''   and ma_gioitinh = 0 and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    query.CommandType = CommandType.Text;
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();

                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Variant of the macvdthe count for malcbo '2' through '8', with the same group set and
        /// the parenthesised malcbo list.
        /// </summary>
        public int GiaoVienHopDongDoanThe(string mashcc, bool nu)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where (malcbo = '2' or malcbo = '3' or malcbo = '4' or malcbo = '5' or malcbo = '6' or malcbo = '7' or malcbo = '8') and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '02' or manhom_cvhnay = '03' or manhom_cvhnay = '04' or manhom_cvhnay = '05')) and macvdthe is not NULL and macvdthe != ''  and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where (malcbo = '2' or malcbo = '3' or malcbo = '4' or malcbo = '5' or malcbo = '6' or malcbo = '7' or malcbo = '8') and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '02' or manhom_cvhnay = '03' or manhom_cvhnay = '04' or manhom_cvhnay = '05')) and ma_gioitinh = 0 and macvdthe is not NULL and macvdthe != ''  and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    query.CommandType = CommandType.Text;
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();
                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Variant of the macvdthe count for malcbo = '9'; nu again only adds ma_gioitinh = 0.
        /// </summary>
        public int GiaoVienThinhGiangDoanThe(string mashcc, bool nu)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where malcbo = '9'  and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '02' or manhom_cvhnay = '03' or manhom_cvhnay = '04' or manhom_cvhnay = '05')) and macvdthe is not NULL and macvdthe != ''  and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where malcbo = '9' and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '02' or manhom_cvhnay = '03' or manhom_cvhnay = '04' or manhom_cvhnay = '05')) and ma_gioitinh = 0 and macvdthe is not NULL and macvdthe != ''  and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    query.CommandType = CommandType.Text;
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);
                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();

                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Variant of the macvdthe count for madantoc other than '01', independent of malcbo, so
        /// rows here may also appear in the three counts above.
        /// </summary>
        public int GiaoVienDanTocDoanThe(string mashcc, bool nu)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where madantoc != '01'  and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '02' or manhom_cvhnay = '03' or manhom_cvhnay = '04' or manhom_cvhnay = '05')) and macvdthe is not NULL and macvdthe != ''  and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where madantoc != '01' and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '02' or manhom_cvhnay = '03' or manhom_cvhnay = '04' or manhom_cvhnay = '05')) and ma_gioitinh = 0 and macvdthe is not NULL and macvdthe != ''  and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    query.CommandType = CommandType.Text;
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();
                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Counts group '01' rows with malcbo = '1' that match either position code, meaning
        /// macvcquyen equals cvcquyen or macvknhiem equals cvknhiem. A row that matches both is
        /// still one row and is counted once.
        /// </summary>
        public int CanBoBienChe(string mashcc, bool nu, string cvcquyen, string cvknhiem)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    // The two position tests are parenthesised so that the OR stays inside them.
                    // Without the parentheses, a row matching only macvknhiem would skip the
                    // malcbo and group filters.
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where malcbo = '1' and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '01')) and (macvcquyen = @cvcquyen or macvknhiem = @cvknhiem) and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where malcbo = '1' and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '01')) and ma_gioitinh = 0  and (macvcquyen = @cvcquyen or macvknhiem = @cvknhiem) and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    query.CommandType = CommandType.Text;
                    // Both position parameters are bound on every call, so a caller that cares
                    // about only one column still passes a value for the other.
                    query.Parameters.AddWithValue("@cvcquyen", cvcquyen ?? string.Empty);
                    query.Parameters.AddWithValue("@cvknhiem", cvknhiem ?? string.Empty);
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();
                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Variant of the group '01' position count for malcbo '2' through '8'; both OR lists carry
        /// their own parentheses.
        /// </summary>
        public int CanBoHopDong(string mashcc, bool nu, string cvcquyen, string cvknhiem)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where (malcbo = '2' or malcbo = '3' or malcbo = '4' or malcbo = '5' or malcbo = '6' or malcbo = '7' or malcbo = '8') and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '01')) and (macvcquyen = @cvcquyen or macvknhiem = @cvknhiem) and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where (malcbo = '2' or malcbo = '3' or malcbo = '4' or malcbo = '5' or malcbo = '6' or malcbo = '7' or malcbo = '8') and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '01')) and ma_gioitinh = 0 and (macvcquyen = @cvcquyen or macvknhiem = @cvknhiem) and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    query.CommandType = CommandType.Text;
                    query.Parameters.AddWithValue("@cvcquyen", cvcquyen ?? string.Empty);
                    query.Parameters.AddWithValue("@cvknhiem", cvknhiem ?? string.Empty);
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();
                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Variant of the group '01' position count for malcbo = '9', with cvcquyen, cvknhiem and
        /// mashcc bound as parameters.
        /// </summary>
        public int CanBoThinhGiang(string mashcc, bool nu, string cvcquyen, string cvknhiem)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where malcbo = '9'  and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '01')) and (macvcquyen = @cvcquyen or macvknhiem = @cvknhiem) and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where malcbo = '9' and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '01')) and ma_gioitinh = 0 and (macvcquyen = @cvcquyen or macvknhiem = @cvknhiem) and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    query.CommandType = CommandType.Text;
                    query.Parameters.AddWithValue("@cvcquyen", cvcquyen ?? string.Empty);
                    query.Parameters.AddWithValue("@cvknhiem", cvknhiem ?? string.Empty);
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();
                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Variant of the position count for madantoc other than '01', independent of malcbo, so
        /// its rows can overlap the three preceding counts.
        /// </summary>
        public int CanBoDanToc(string mashcc, bool nu, string cvcquyen, string cvknhiem)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where madantoc != '01'  and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '01')) and (macvcquyen = @cvcquyen or macvknhiem = @cvknhiem) and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where madantoc != '01' and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '01')) and ma_gioitinh = 0 and (macvcquyen = @cvcquyen or macvknhiem = @cvknhiem) and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    query.CommandType = CommandType.Text;
                    query.Parameters.AddWithValue("@cvcquyen", cvcquyen ?? string.Empty);
                    query.Parameters.AddWithValue("@cvknhiem", cvknhiem ?? string.Empty);
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();

                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Counts malcbo = '1' rows in groups '06' or '07' that also satisfy the caller's sqlChucVu
        /// fragment, which is inserted as raw SQL after AND. The fragment must be a complete
        /// boolean expression on soyeu columns.
        /// </summary>
        public int NhanVienBienChe(string mashcc, bool nu, string sqlChucVu)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    // The fragment ends the nu = false text but comes before the shcc test in the
                    // nu = true text. Because AND binds tighter than OR, a fragment containing OR
                    // needs its own parentheses. In this branch, an unparenthesised A or B would
                    // count rows matching B alone, with no other filter.
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where malcbo = '1' and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '06' or  manhom_cvhnay = '07'))  and LEFT(shcc,8) = @mashcc and malidonghiviec is null  and " + sqlChucVu, openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where malcbo = '1' and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '06' or  manhom_cvhnay = '07')) and ma_gioitinh = 0 and " + sqlChucVu + " and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);

                    query.CommandType = CommandType.Text;
                    // Only @mashcc is bound; everything in sqlChucVu reaches the server as command
                    // text.
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();

                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Counts rows with malcbo '2', '3', '4', '5', '6' or '8' in job group '06' only, plus the
        /// sqlChucVu fragment. Its malcbo set leaves out '7', which is exactly the value
        /// NhanVienHDNghiDinh68 takes, so the two counts never include the same row.
        /// </summary>
        public int NhanVienHopDong(string mashcc, bool nu, string sqlChucVu)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    // sqlChucVu sits between the group subquery and the shcc test in both
                    // branches, so the parenthesis rule described for NhanVienBienChe applies here
                    // as well.
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where (malcbo = '2' or malcbo = '3' or malcbo = '4' or malcbo = '5' or malcbo = '6' or malcbo = '8') and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '06' )) and " + sqlChucVu + " and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where (malcbo = '2' or malcbo = '3' or malcbo = '4' or malcbo = '5' or malcbo = '6' or malcbo = '8') and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '06' )) and ma_gioitinh = 0 and " + sqlChucVu + " and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    query.CommandType = CommandType.Text;
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();

                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Counts malcbo = '7' rows in job group '07' only, with the sqlChucVu fragment, the shcc
        /// prefix and malidonghiviec null.
        /// </summary>
        public int NhanVienHDNghiDinh68(string mashcc, bool nu, string sqlChucVu)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where malcbo = '7'  and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where  manhom_cvhnay = '07')) and " + sqlChucVu + " and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where malcbo = '7' and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where  manhom_cvhnay = '07')) and ma_gioitinh = 0 and " + sqlChucVu + " and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    query.CommandType = CommandType.Text;
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();

                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Counts rows in groups '06' or '07' whose madantoc is not '01', with the sqlChucVu
        /// fragment and no malcbo condition.
        /// </summary>
        public int NhanVienDanToc(string mashcc, bool nu, string sqlChucVu)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where madantoc != '01'  and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '06' or  manhom_cvhnay = '07')) and " + sqlChucVu + " and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where madantoc != '01' and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where manhom_cvhnay = '06' or  manhom_cvhnay = '07')) and ma_gioitinh = 0 and " + sqlChucVu + " and LEFT(shcc,8) = @mashcc and malidonghiviec is null ", openCon);
                    query.CommandType = CommandType.Text;
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();

                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// General form of the counts above. The caller supplies the malcbo-style condition as
        /// sqlCheDoLamViec, the condition on nhom_cvhnay as sqlCapHoc and any further soyeu
        /// condition as sql, and all three are spliced in as text. Unlike the fixed methods it has
        /// no malidonghiviec is null test, so that condition applies only if a fragment adds it.
        /// </summary>
        public int LayThongTin(string mashcc, bool nu, string sql, string sqlCapHoc, string sqlCheDoLamViec)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    // sqlCheDoLamViec opens the WHERE clause and is followed by AND, so an OR list
                    // must be parenthesised, as TongHopThongTin does for its malcbo list. For
                    // example, malcbo = '1', manhom_cvhnay = '01' and nvdang is not NULL give the
                    // shape of CanBoBienCheDangVien's query without its ncthuc and malidonghiviec
                    // tests.
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where " + sqlCheDoLamViec + " and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where " + sqlCapHoc + ")) and " + sql + "  and LEFT(shcc,8) = @mashcc", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where " + sqlCheDoLamViec + " and macvhnay in (select macvhnay from PEMIS.PMIS.cvhnay where ma_nhomcvhnay in (select manhom_cvhnay from PEMIS.PMIS.nhom_cvhnay where " + sqlCapHoc + ")) and  " + sql + "  and ma_gioitinh = 0 and LEFT(shcc,8) = @mashcc", openCon);
                    query.CommandType = CommandType.Text;
                    // Only @mashcc is a parameter; a null or malformed fragment surfaces as a
                    // SqlException from Fill, which the catch below rethrows.
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();

                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Runs LayThongTin eight times with the same mashcc, sql and sqlCapHoc and stores the
        /// results in fixed slots, with nu = false at even indexes and nu = true at odd ones. Slots
        /// 0 and 1 use malcbo = '1', and slots 2 and 3 use malcbo '2' to '6' or '8'. Slots 4 and 5
        /// use malcbo = '7' when nhanvien is true and '9' otherwise, and slots 6 and 7 use madantoc
        /// other than '01'.
        /// </summary>
        public int[] TongHopThongTin(string mashcc, string sql, string sqlCapHoc, bool nhanvien)
        {
            // The size is fixed at eight and both branches below assign every slot, so callers can
            // read indexes 0 to 7 without checks.
            int[] mang = new int[8];

            // Each call opens and closes its own connection, so one call to this method makes
            // eight round trips. If any of them throws, the exception escapes and no array is
            // returned.
            mang[0] = LayThongTin(mashcc, false, sql, sqlCapHoc, "malcbo = '1'");
            mang[1] = LayThongTin(mashcc, true, sql, sqlCapHoc, "malcbo = '1'");
            // This malcbo list has no '7', so slots 4 and 5 hold the '7' count separately when
            // nhanvien is true. When nhanvien is false, malcbo '7' rows appear in none of slots 0
            // to 5.
            mang[2] = LayThongTin(mashcc, false, sql, sqlCapHoc, " (malcbo = '2' or malcbo = '3' or malcbo = '4' or malcbo = '5' or malcbo = '6' or malcbo = '8') ");
            mang[3] = LayThongTin(mashcc, true, sql, sqlCapHoc, " (malcbo = '2' or malcbo = '3' or malcbo = '4' or malcbo = '5' or malcbo = '6' or malcbo = '8') ");
            // For example, with nhanvien true and 4 malcbo = '7' rows, 1 of which has ma_gioitinh
            // = 0, slot 4 gets 4 and slot 5 gets 1.
            if (nhanvien == true)
            {
                mang[4] = LayThongTin(mashcc, false, sql, sqlCapHoc, "malcbo = '7'");
                mang[5] = LayThongTin(mashcc, true, sql, sqlCapHoc, "malcbo = '7'");
            }
            else
            {
                mang[4] = LayThongTin(mashcc, false, sql, sqlCapHoc, "malcbo = '9'");
                mang[5] = LayThongTin(mashcc, true, sql, sqlCapHoc, "malcbo = '9'");
            }
            // The madantoc slots ignore malcbo, so slot 6 can include rows already counted in
            // slots 0, 2 or 4.
            mang[6] = LayThongTin(mashcc, false, sql, sqlCapHoc, "madantoc != '01'");
            mang[7] = LayThongTin(mashcc, true, sql, sqlCapHoc, "madantoc != '01'");
            return mang;
        }
        /// <summary>
        /// Same as LayThongTin except that the job is resolved through macvdgiao, cvdgiao and
        /// nhom_cvdgiao instead of the cvhnay tables. sqlCapHoc must therefore refer to
        /// nhom_cvdgiao columns such as manhom_cvdgiao, and a fragment written for LayThongTin
        /// cannot be reused here.
        /// </summary>
        public int LayThongTinCVDGiao(string mashcc, bool nu, string sql, string sqlCapHoc, string sqlCheDoLamViec)
        {
            try
            {
                using (SqlConnection openCon = new SqlConnection(_Connection))
                {
                    int kq = 0;
                    SqlCommand query;
                    // As in LayThongTin, there is no malidonghiviec condition unless a fragment
                    // supplies it, and sqlCheDoLamViec needs parentheses around any OR list.
                    if (nu == false)
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where " + sqlCheDoLamViec + " and macvdgiao in (select macvdgiao from PEMIS.PMIS.cvdgiao where ma_nhomcvdgiao in (select manhom_cvdgiao from PEMIS.PMIS.nhom_cvdgiao where " + sqlCapHoc + ")) and " + sql + "  and LEFT(shcc,8) = @mashcc", openCon);
                    else
                        query = new SqlCommand("select count(shcc) FROM PEMIS.PMIS.soyeu where " + sqlCheDoLamViec + " and macvdgiao in (select macvdgiao from PEMIS.PMIS.cvdgiao where ma_nhomcvdgiao in (select manhom_cvdgiao from PEMIS.PMIS.nhom_cvdgiao where " + sqlCapHoc + ")) and  " + sql + "  and ma_gioitinh = 0 and LEFT(shcc,8) = @mashcc", openCon);
                    query.CommandType = CommandType.Text;
                    // mashcc is the only bound value and is matched against the first eight
                    // characters of shcc, as in every other count here.
                    query.Parameters.AddWithValue("@mashcc", mashcc ?? string.Empty);
                    SqlDataAdapter da = new SqlDataAdapter(query);

                    DataTable dt = new DataTable();
                    openCon.Open();
                    da.Fill(dt);
                    da.Dispose();
                    openCon.Close();
                    query.Connection.Close();

                    if (dt != null && (dt.Rows.Count > 0))
                        kq = Convert.ToInt32(dt.Rows[0][0].ToString());
                    return kq;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Fills the same eight-slot layout as TongHopThongTin using LayThongTinCVDGiao, so index i
        /// in both arrays holds the same malcbo or madantoc condition and the same nu setting,
        /// taken over the two job tables.
        /// </summary>
        public int[] TongHopThongTinCVDGiao(string mashcc, string sql, string sqlCapHoc, bool nhanvien)
        {
            int[] mang = new int[8];

            mang[0] = LayThongTinCVDGiao(mashcc, false, sql, sqlCapHoc, "malcbo = '1'");
            mang[1] = LayThongTinCVDGiao(mashcc, true, sql, sqlCapHoc, "malcbo = '1'");
            // This malcbo list also omits '7', as in TongHopThongTin, so slots 4 and 5 are the
            // only place '7' is counted when nhanvien is true.
            mang[2] = LayThongTinCVDGiao(mashcc, false, sql, sqlCapHoc, "(malcbo = '2' or malcbo = '3' or malcbo = '4' or malcbo = '5' or malcbo = '6' or malcbo = '8')");
            mang[3] = LayThongTinCVDGiao(mashcc, true, sql, sqlCapHoc, "(malcbo = '2' or malcbo = '3' or malcbo = '4' or malcbo = '5' or malcbo = '6' or malcbo = '8')");
            if (nhanvien == true)
            {
                mang[4] = LayThongTinCVDGiao(mashcc, false, sql, sqlCapHoc, "malcbo = '7'");
                mang[5] = LayThongTinCVDGiao(mashcc, true, sql, sqlCapHoc, "malcbo = '7'");
            }
            else
            {
                mang[4] = LayThongTinCVDGiao(mashcc, false, sql, sqlCapHoc, "malcbo = '9'");
                mang[5] = LayThongTinCVDGiao(mashcc, true, sql, sqlCapHoc, "malcbo = '9'");
            }
            // Slots 6 and 7 cut across malcbo again and can overlap the earlier slots.
            mang[6] = LayThongTinCVDGiao(mashcc, false, sql, sqlCapHoc, "madantoc != '01'");
            mang[7] = LayThongTinCVDGiao(mashcc, true, sql, sqlCapHoc, "madantoc != '01'");
            return mang;
        }
    }
}
