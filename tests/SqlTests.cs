using System;
using System.Data.SqlClient;
using System.Net;
using System.Net.Sockets;
using Npgsql;
using SQLMnE.Stubs;
using Xunit;

namespace SQLMnE.Tests
{
    // Starts the SQL Server stand-in on pemis and on another PostgreSQL database, and puts the rows below into pemis.
    public class PemisFixture
    {
        /// <summary>
        /// The school code is the first eight characters of every shcc the tests count; the seed's
        /// delete matches on left(shcc, 8) the same way.
        /// </summary>
        public const string School = "TRUONG01";
        public readonly string Connection;
        public readonly string OtherDatabase;

        // shcc malcbo macvhnay macvdgiao ma_gioitinh madantoc nvdang ncthuc malidonghiviec ma_tdchuan manvu macvdthe macvcquyen macvknhiem
        // ("-" is null, "''" empty). Teachers (GV) 001-008, managers (QL) 009-012, staff (NV, ND) 013-016, another school last.
        private static readonly string[] Rows =
        {
            "TRUONG01001 1 GV DG1 0 01 2001-01-01 2002-01-01 - DC TOAN CD - -",
            "TRUONG01002 1 GV DG1 1 02 2001-01-01 2002-01-01 - DC VAN - - -",
            "TRUONG01003 2 GV DG1 0 01 2001-01-01 2002-01-01 - DC TOAN CD - -",
            "TRUONG01004 7 GV DG1 1 01 2001-01-01 2002-01-01 - CD TOAN CD - -",
            "TRUONG01005 9 GV DG2 0 03 2001-01-01 2002-01-01 - DC TOAN CD - -",
            "TRUONG01006 1 GV DG1 1 01 2001-01-01 - - DC TOAN - - -",
            "TRUONG01007 1 GV DG1 0 01 - 2002-01-01 - DC TOAN '' - -",
            "TRUONG01008 1 GV DG1 0 01 2001-01-01 2002-01-01 01 DC TOAN CD - -",
            "TRUONG01009 1 QL DG1 0 02 2001-01-01 2002-01-01 - - - - HT -",
            "TRUONG01010 3 QL DG1 1 01 2001-01-01 2002-01-01 - - - - - PHT",
            "TRUONG01011 9 QL DG1 0 01 - - - - - - HT -",
            "TRUONG01012 1 QL DG1 1 05 2001-01-01 2002-01-01 01 - - - HT -",
            "TRUONG01013 1 NV DG2 0 01 2001-01-01 2002-01-01 - - - - - -",
            "TRUONG01014 6 NV DG2 1 04 2001-01-01 2002-01-01 - - - - - -",
            "TRUONG01015 7 ND DG2 0 01 2001-01-01 2002-01-01 - - - - - -",
            "TRUONG01016 7 NV DG2 1 01 - - - - - - - -",
            "TRUONG02001 1 GV DG2 0 01 2001-01-01 2002-01-01 - DC TOAN CD HT -",
        };

        public PemisFixture()
        {
            // Port 0 lets the operating system choose a free port. The constructor already
            // listens, so Port is known before Run starts accepting.
            TdsServer server = new TdsServer(0, TdsServer.DefaultPostgres);
            TdsServer other = new TdsServer(0, new NpgsqlConnectionStringBuilder(TdsServer.DefaultPostgres) { Database = "postgres" }.ConnectionString);
            // Run's task is discarded, so its accept loop keeps serving in the background for as
            // long as the test process lives.
            _ = server.Run();
            _ = other.Run();
            Connection = "Server=127.0.0.1," + server.Port + ";Database=PEMIS;User Id=sa;Password=x";
            OtherDatabase = "Server=127.0.0.1," + other.Port + ";User Id=sa;Password=x;ConnectRetryCount=0";

            using (NpgsqlConnection openCon = new NpgsqlConnection(TdsServer.DefaultPostgres))
            {
                openCon.Open();
                // Deleting both schools' rows first lets the fixture run again on a database
                // seeded before. The lookup inserts skip or update conflicts for the same reason,
                // and the cvhnay upsert resets each post's group to QL 01, GV 02, NV 06 and ND 07.
                Run(openCon, "delete from pmis.soyeu where left(shcc, 8) in (@p0, @p1)", School, "TRUONG02");
                foreach (string code in new[] { "01", "02", "06", "07" })
                    Run(openCon, "insert into pmis.nhom_cvhnay values (@p0) on conflict do nothing", code);
                foreach (string code in new[] { "G1", "G2" })
                    Run(openCon, "insert into pmis.nhom_cvdgiao values (@p0) on conflict do nothing", code);
                foreach (string[] pair in new[] { new[] { "QL", "01" }, new[] { "GV", "02" }, new[] { "NV", "06" }, new[] { "ND", "07" } })
                    Run(openCon, "insert into pmis.cvhnay values (@p0, @p1) on conflict (macvhnay) do update set ma_nhomcvhnay = @p1", pair);
                foreach (string[] pair in new[] { new[] { "DG1", "G1" }, new[] { "DG2", "G2" } })
                    Run(openCon, "insert into pmis.cvdgiao values (@p0, @p1) on conflict (macvdgiao) do update set ma_nhomcvdgiao = @p1", pair);
                // Each row splits on single spaces into the fourteen values @p0 to @p13, so no
                // field may hold a space. Gender is cast to int and the two party dates to date.
                foreach (string row in Rows)
                    Run(openCon, "insert into pmis.soyeu values (@p0, @p1, @p2, @p3, @p4::int, @p5, @p6::date, @p7::date, @p8, @p9, @p10, @p11, @p12, @p13)", row.Split(' '));
            }
        }

        private static void Run(NpgsqlConnection openCon, string sql, params string[] values)
        {
            using (NpgsqlCommand query = new NpgsqlCommand(sql, openCon))
            {
                for (int i = 0; i < values.Length; i++)
                    query.Parameters.AddWithValue("p" + i, values[i] == "-" ? DBNull.Value : values[i] == "''" ? string.Empty : values[i]);
                query.ExecuteNonQuery();
            }
        }
    }

    public class SqlTests : IClassFixture<PemisFixture>
    {
        private const string School = PemisFixture.School;
        private readonly PemisFixture _Fixture;
        private readonly Sql _Sql;

        /// <summary>
        /// xUnit makes a new SqlTests for every test, so _Sql is fresh each time while the fixture
        /// and its servers are shared.
        /// </summary>
        public SqlTests(PemisFixture fixture)
        {
            _Fixture = fixture;
            _Sql = new Sql(fixture.Connection);
        }

        [Fact]
        public void FindsPemis()
        {
            Assert.True(_Sql._Pemis);
            // The check hands its connection back to the pool: with a pool of one, a count still gets it.
            Sql single = new Sql(_Fixture.Connection + ";Max Pool Size=1;Connect Timeout=2");
            // With a single pooled connection, this count would wait for that connection if it
            // were still held, and fail after the two-second timeout. The expected 2 is rows 001
            // and 002, as in CountsPartyMembers.
            Assert.True(single._Pemis);
            Assert.Equal(2, single.GiaoVienBienCheDangVien(School, false));
        }

        [Fact]
        public void PemisIsNotFoundWhereNothingListensOrPemisIsNotServed()
        {
            // Binding to port 0 and stopping at once yields a port that nothing listens on, so the
            // first Sql meets a refused connection, with Connect Timeout=2 bounding the wait.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            Assert.False(new Sql("Server=127.0.0.1," + port + ";Database=PEMIS;User Id=sa;Password=x;Connect Timeout=2")._Pemis);
            Assert.False(new Sql(_Fixture.OtherDatabase)._Pemis);
            Assert.False(new Sql(_Fixture.OtherDatabase + ";Database=PEMIS")._Pemis);
        }

        // Rows 006/007 lack one of the party dates, 008 and 012 have left, 004 (contract kind 7) counts as a teacher's contract
        // and 015 as staff's, 016 (kind 7 but no party member) not at all, and the other school's row never.
        [Fact]
        public void CountsPartyMembers()
        {
            int[] counts =
            {
                _Sql.GiaoVienBienCheDangVien(School, false), _Sql.GiaoVienBienCheDangVien(School, true),
                _Sql.GiaoVienHopDongDangVien(School, false), _Sql.GiaoVienHopDongDangVien(School, true),
                _Sql.GiaoVienThinhGiangDangVien(School, false), _Sql.GiaoVienThinhGiangDangVien(School, true),
                _Sql.GiaoVienDanTocDangVien(School, false), _Sql.GiaoVienDanTocDangVien(School, true),
                _Sql.CanBoBienCheDangVien(School, false), _Sql.CanBoBienCheDangVien(School, true),
                _Sql.CanBoHopDongDangVien(School, false), _Sql.CanBoHopDongDangVien(School, true),
                _Sql.CanBoThinhGiangDangVien(School, false), _Sql.CanBoThinhGiangDangVien(School, true),
                _Sql.CanBoDanTocDangVien(School, false), _Sql.CanBoDanTocDangVien(School, true),
                _Sql.NhanVienBienCheDangVien(School, false), _Sql.NhanVienBienCheDangVien(School, true),
                _Sql.NhanVienHopDongDangVien(School, false), _Sql.NhanVienHopDongDangVien(School, true),
                _Sql.NhanVienThinhGiangDangVien(School, false), _Sql.NhanVienThinhGiangDangVien(School, true),
                _Sql.NhanVienDanTocDangVien(School, false), _Sql.NhanVienDanTocDangVien(School, true),
            };
            // Traced: teachers permanent 2 is 001 and 002 (kind 1, both party dates, not left),
            // women 1 is 001. Teachers visiting 1/1 is 005 alone. Managers visiting is 0/0 because
            // 011, kind 9, has no party dates. Staff contract 2/1 is 014 (kind 6) and 015 (ND,
            // kind 7).
            Assert.Equal(new[] { 2, 1, 2, 1, 1, 1, 2, 1, 1, 1, 1, 0, 0, 0, 1, 1, 1, 1, 2, 1, 0, 0, 1, 0 }, counts);
        }

        [Fact]
        public void CountsTeachersByStandard()
        {
            string capHoc = "manhom_cvhnay = '02'";
            int[] counts =
            {
                _Sql.GiaoVienBienCheTheoChuan(School, false, "DC", capHoc), _Sql.GiaoVienBienCheTheoChuan(School, true, "DC", capHoc),
                _Sql.GiaoVienHopDongTheoChuan(School, false, "DC", capHoc), _Sql.GiaoVienHopDongTheoChuan(School, true, "DC", capHoc),
                _Sql.GiaoVienThinhGiangTheoChuan(School, false, "DC", capHoc), _Sql.GiaoVienThinhGiangTheoChuan(School, true, "DC", capHoc),
                _Sql.GiaoVienDanTocTheoChuan(School, false, "DC", capHoc), _Sql.GiaoVienDanTocTheoChuan(School, true, "DC", capHoc),
            };
            // Permanent 4 is 001, 002, 006 and 007: no party dates are needed here, 008 has left
            // and 004 is CD. Women 2 is 001 and 007. Contract 1 is 003. Minority 2 is 002 and 005,
            // women 1 being 005.
            Assert.Equal(new[] { 4, 2, 1, 1, 1, 1, 2, 1 }, counts);
        }

        [Fact]
        public void CountsTeachersBySubject()
        {
            int[] counts =
            {
                _Sql.GiaoVienBienCheTheoMonHoc(School, false, "TOAN", "02"), _Sql.GiaoVienBienCheTheoMonHoc(School, true, "TOAN", "02"),
                _Sql.GiaoVienHopDongTheoMonHoc(School, false, "TOAN", "02"), _Sql.GiaoVienHopDongTheoMonHoc(School, true, "TOAN", "02"),
                _Sql.GiaoVienThinhGiangTheoMonHoc(School, false, "TOAN", "02"), _Sql.GiaoVienThinhGiangTheoMonHoc(School, true, "TOAN", "02"),
                _Sql.GiaoVienDanTocTheoMonHoc(School, false, "TOAN", "02"), _Sql.GiaoVienDanTocTheoMonHoc(School, true, "TOAN", "02"),
            };
            // Permanent 3 is 001, 006 and 007, since 002 teaches VAN and 008 has left. Contract
            // 2/1 is 003 and 004, so kind 7 counts here. Minority 1 is 005 alone, 002 being VAN.
            Assert.Equal(new[] { 3, 2, 2, 1, 1, 1, 1, 1 }, counts);
        }

        // Row 007's post is empty, 002's and 006's null.
        [Fact]
        public void CountsTeachersWithUnionPosts()
        {
            int[] counts =
            {
                _Sql.GiaoVienBienCheDoanThe(School, false), _Sql.GiaoVienBienCheDoanThe(School, true),
                _Sql.GiaoVienHopDongDoanThe(School, false), _Sql.GiaoVienHopDongDoanThe(School, true),
                _Sql.GiaoVienThinhGiangDoanThe(School, false), _Sql.GiaoVienThinhGiangDoanThe(School, true),
                _Sql.GiaoVienDanTocDoanThe(School, false), _Sql.GiaoVienDanTocDoanThe(School, true),
            };
            // Of the kind 1 teachers, only 001 counts, since 008 has left. Contract 2/1 is 003 and
            // 004, both CD. Minority 1 is 005, since 002's post is null.
            Assert.Equal(new[] { 1, 1, 2, 1, 1, 1, 1, 1 }, counts);
        }

        // Row 012 has left.
        [Fact]
        public void CountsManagersByPosition()
        {
            int[] counts =
            {
                _Sql.CanBoBienChe(School, false, "HT", "PHT"), _Sql.CanBoBienChe(School, true, "HT", "PHT"),
                _Sql.CanBoHopDong(School, false, "HT", "PHT"), _Sql.CanBoHopDong(School, true, "HT", "PHT"),
                _Sql.CanBoThinhGiang(School, false, "HT", "PHT"), _Sql.CanBoThinhGiang(School, true, "HT", "PHT"),
                _Sql.CanBoDanToc(School, false, "HT", "PHT"), _Sql.CanBoDanToc(School, true, "HT", "PHT"),
            };
            // Permanent 1 is 009 (HT in macvcquyen). Contract 1/0 is 010, kind 3, with PHT in
            // macvknhiem and ma_gioitinh 1. Visiting 1/1 is 011, counted without party dates.
            // Minority 1 is 009.
            Assert.Equal(new[] { 1, 1, 1, 0, 1, 1, 1, 1 }, counts);
        }

        // Row 016 (kind 7 in group 06) is in neither NhanVienHopDong nor NhanVienHDNghiDinh68.
        [Fact]
        public void CountsStaffByPosition()
        {
            string chucVu = "macvdgiao = 'DG2'";
            int[] counts =
            {
                _Sql.NhanVienBienChe(School, false, chucVu), _Sql.NhanVienBienChe(School, true, chucVu),
                _Sql.NhanVienHopDong(School, false, chucVu), _Sql.NhanVienHopDong(School, true, chucVu),
                _Sql.NhanVienHDNghiDinh68(School, false, chucVu), _Sql.NhanVienHDNghiDinh68(School, true, chucVu),
                _Sql.NhanVienDanToc(School, false, chucVu), _Sql.NhanVienDanToc(School, true, chucVu),
            };
            // Permanent is 013. Contract is 014 (kind 6, ma_gioitinh 1, hence women 0).
            // HDNghiDinh68 is 015 (ND, kind 7). Minority is 014 (madantoc 04).
            Assert.Equal(new[] { 1, 1, 1, 0, 1, 1, 1, 0 }, counts);
        }

        // Counts row 008, who has left; leaves kind 7 (row 004) out of the contracts; nhanvien takes columns 4-5 from kind 7, else 9.
        [Fact]
        public void SummarisesByPositionGroup()
        {
            // Traced with false: permanent 4 is 001, 006, 007 and 008, with women 3 being 001, 007
            // and 008. Contract 1 is 003. Columns 4-5 are 005 (kind 9). Minority 1 is 005.
            Assert.Equal(new[] { 4, 3, 1, 1, 1, 1, 1, 1 }, _Sql.TongHopThongTin(School, "manvu = 'TOAN'", "manhom_cvhnay = '02'", false));
            // With true, columns 4-5 come from kind 7, which is only 004 among the TOAN teachers;
            // its ma_gioitinh is 1, giving 1/0.
            Assert.Equal(new[] { 4, 3, 1, 1, 1, 0, 1, 1 }, _Sql.TongHopThongTin(School, "manvu = 'TOAN'", "manhom_cvhnay = '02'", true));
        }

        [Fact]
        public void SummarisesByAssignedWork()
        {
            // The school's G2 rows are 005 and 013 to 016. Permanent is 013; contract is 014 (kind
            // 6). With true, columns 4-5 are kind 7, so 015 and 016. Minority is 005 and 014, so
            // kind 9 row 005 still counts there.
            Assert.Equal(new[] { 1, 1, 1, 0, 2, 1, 2, 1 }, _Sql.TongHopThongTinCVDGiao(School, "1 = 1", "manhom_cvdgiao = 'G2'", true));
        }

        [Fact]
        public void NullSchoolCountsNothing()
        {
            // No exception is expected: a null school code must give 0.
            Assert.Equal(0, _Sql.GiaoVienBienCheDangVien(null, false));
        }

        [Fact]
        public void SqlErrorReachesCaller()
        {
            Assert.Throws<SqlException>(() => _Sql.NhanVienBienChe(School, false, "no_such_column = 1"));
        }
    }
}
